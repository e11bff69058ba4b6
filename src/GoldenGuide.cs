/*
 * Shows the golden-order tutorial. StartGuide pauses the game and shows the mask with a message
 * and one hole over the given role; any left mouse press seen by Update closes it, reports
 * GUIDE_GOLDEN done and unpauses. Unlike the cat and fire steps, it does not clear old holes
 * before adding its own, and ChangeFrameOutside does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldenGuide : Guide
{
    private GuideCoverMask coverMask;
    private GameObject role;
    private GameObject guideMessage;

    public GoldenGuide(GameObject role) : base()
    {
        this.role = role;
    }

    public void StartGuide(GuideCoverMask coverMask)
    {
        this.coverMask = coverMask;
        coverMask.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.GamePause(true);

        guideMessage = Object.Instantiate(Singleton<GuideManager>.Instance.guideMessagePrefab,
            coverMask.gameObject.GetRoot().transform);
        guideMessage.transform.localPosition = new Vector3(0, 70, 0);
        guideMessage.GetComponentInChildren<Text>().text = "黄金订单出现了，\n完成黄金订单可以获得更多积分";

        RectHole rectHole = new RectHole();
        RectTransform roleTransform = CommonTools.GetRoot(role.gameObject).transform as RectTransform;
        RectTransform maskTransform = CommonTools.GetRoot(coverMask.gameObject).transform as RectTransform;
        // The role's root-space position is mapped from the role's root canvas into the mask's
        // root canvas, so the hole is placed in the mask's coordinates.
        rectHole.centerPos = CommonTools.OtherCanvasPlace(roleTransform, maskTransform,
            CommonTools.GetRootPosition(role.transform));
        rectHole.width = (role.transform as RectTransform).rect.width;
        rectHole.height = (role.transform as RectTransform).rect.height;
        coverMask.AddHole(rectHole);
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            coverMask.ClearHoles();
            coverMask.gameObject.SetActive(false);
            if (guideMessage != null)
            {
                Object.Destroy(guideMessage);
                guideMessage = null;
            }
            Singleton<GuideManager>.Instance.EndGuide(GuideEnum.GUIDE_GOLDEN);
            Singleton<GameManager>.Instance.GamePause(false);
        }
    }

    public void ChangeFrameOutside()
    {
        
    }
}
