/*
 * Runs the fire tutorial step the same way as the cat step. StartGuide pauses the game, shows the
 * mask with a hole over the burning cell, adds a message and a click hint, and raises fire_wait.
 * The empty Update leaves ending to ChangeFrameOutside, which removes all of that, reports
 * GUIDE_FIRE done and unpauses. The cell is the fire object's transform parent, captured once in
 * the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

class FireGuide : Guide
{
    private GuideCoverMask coverMask;
    private GameObject fire;
    private GameObject fireCell;
    
    //相关预设体
    private GameObject guideMessage;
    private GameObject guideClick;
    
    public FireGuide(GameObject fire) : base()
    {
        this.fire = fire;
        fireCell = fire.transform.parent.gameObject;
    }
    
    public void StartGuide(GuideCoverMask coverMask)
    {
        this.coverMask = coverMask;
        coverMask.gameObject.SetActive(true);
        coverMask.ClearHoles();
        Singleton<GameManager>.Instance.GamePause(true);
        // The fire's animator speed is set back to 1 right after the pause call.
        fire.GetComponent<Fire>().animator.speed = 1.0f;

        guideMessage = Object.Instantiate(Singleton<GuideManager>.Instance.guideMessagePrefab,
            coverMask.gameObject.GetRoot().transform);
        guideMessage.transform.localPosition = new Vector3(0, -500, 0);
        guideMessage.GetComponentInChildren<Text>().text = "烤盘起火了，\n快速点击火苗可以熄灭";

        RectHole rectHole = new RectHole();
        rectHole.centerPos = fireCell.transform.GetRootPosition();
        // Adding 6 to each side length gives a 3-unit margin around the cell; a 100 x 100 cell
        // yields a 106 x 106 hole, and the click hint sits at its center.
        rectHole.width = (fireCell.transform as RectTransform).rect.width + 6;
        rectHole.height = (fireCell.transform as RectTransform).rect.height + 6;
        coverMask.AddHole(rectHole);
        
        guideClick = Object.Instantiate(Singleton<GuideManager>.Instance.guideClickPrefab,
            coverMask.gameObject.GetRoot().transform);
        guideClick.transform.localPosition = rectHole.centerPos;
        
        Singleton<GuideManager>.Instance.fire_wait = true;
    }

    public void ChangeFrameOutside()
    {
        Singleton<GuideManager>.Instance.fire_wait = false;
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
        Singleton<GuideManager>.Instance.EndGuide(GuideEnum.GUIDE_FIRE);
        Singleton<GameManager>.Instance.GamePause(false);
    }

    public void Update()
    {
    }
}
