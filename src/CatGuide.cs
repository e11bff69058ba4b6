/*
 * Runs the cat tutorial step. StartGuide pauses the game and shows the cover mask with one
 * rectangular hole cut over the cat. It also spawns a message and a click hint under the mask's
 * root, then raises GuideManager's cat_wait flag. Update does nothing, so the step ends only when
 * outside code calls ChangeFrameOutside, which undoes each of those effects and reports GUIDE_CAT
 * as finished. StartGuide must run first, since it stores the coverMask that ChangeFrameOutside
 * uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatGuide : Guide
{
    private GuideCoverMask coverMask;
    private GameObject cat;
    
    //相关预设体
    private GameObject guideMessage;
    private GameObject guideClick;
    
    public CatGuide(GameObject cat) : base()
    {
        this.cat = cat;
    }
    
    public void StartGuide(GuideCoverMask coverMask)
    {
        this.coverMask = coverMask;
        coverMask.gameObject.SetActive(true);
        coverMask.ClearHoles();
        Singleton<GameManager>.Instance.GamePause(true);

        guideMessage = Object.Instantiate(Singleton<GuideManager>.Instance.guideMessagePrefab,
            coverMask.gameObject.GetRoot().transform);
        guideMessage.transform.localPosition = new Vector3(0, -500, 0);
        guideMessage.GetComponentInChildren<Text>().text = "有猫咪来捣乱了\n点击猫爪赶走猫咪";

        RectHole rectHole = new RectHole();
        // The hole matches the cat's own rect size exactly, with no margin, and is centered at the
        // cat's root-space position.
        rectHole.centerPos = cat.transform.GetRootPosition();
        rectHole.width = (cat.transform as RectTransform).rect.width;
        rectHole.height = (cat.transform as RectTransform).rect.height;
        coverMask.AddHole(rectHole);
        
        guideClick = Object.Instantiate(Singleton<GuideManager>.Instance.guideClickPrefab,
            coverMask.gameObject.GetRoot().transform);
        // The click hint sits on the center cell of the cat's food rather than on the cat itself.
        guideClick.transform.localPosition = cat.GetComponent<CatControl>().food.centerCell.transform.GetRootPosition();

        Singleton<GuideManager>.Instance.cat_wait = true;
    }

    public void ChangeFrameOutside()
    {
        Singleton<GuideManager>.Instance.cat_wait = false;
        coverMask.ClearHoles();
        coverMask.gameObject.SetActive(false);
        if (guideClick != null)
        {
            Object.Destroy(guideClick);
            guideClick = null;
        }
        if (guideMessage != null)
        {
            Object.Destroy(guideMessage);
            guideMessage = null;
        }
        Singleton<GuideManager>.Instance.EndGuide(GuideEnum.GUIDE_CAT);
        Singleton<GameManager>.Instance.GamePause(false);
    }

    public void Update()
    {
    }
}
