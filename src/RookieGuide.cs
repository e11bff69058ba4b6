/*
 * Runs the first-level tutorial as a numbered sequence of frames. The first Update after
 * StartGuide pauses the game, shows the mask and enters frame 1. Left clicks then step from frame
 * 1 up to frame 5, and frames 5 to 8 advance only when outside code calls ChangeFrameOutside. A
 * click at frame 8 hides the mask, unpauses and reports GUIDE_ROOKIE done. Each step clears the
 * mask holes and cuts new ones over what it points at, moves the one shared message, and may raise
 * or lower a GuideManager flag while it waits.
 */
using UnityEngine;
using UnityEngine.UI;

public class RookieGuide : Guide
{
    private GuideCoverMask coverMask;
    
    //相关预设体
    private GameObject guideMessage;
    private Text guideText;
    private GameObject guideDrag;
    
    //用于标记当前进行到第几步教学
    private int frame = 0;
    
    /// <summary>
    /// Message positions used by the steps: guidePos1 for frames 1 to 3, 6 and 7, and guidePos4,
    /// guidePos5 and guidePos8 for the frames they are named after.
    /// </summary>
    public Vector3 guidePos1 = new Vector3(0, -500, 0);
    public Vector3 guidePos4 = new Vector3(0, 200, 0);
    public Vector3 guidePos5 = new Vector3(0, -100, 0);
    public Vector3 guidePos8 = new Vector3(0, 500, 0);
    
    public void StartGuide(GuideCoverMask coverMask)
    {
        this.coverMask = coverMask;
        // StartGuide only creates the message; the pause, the mask and the first text wait for the
        // first Update, which must therefore follow StartGuide.
        guideMessage = Object.Instantiate(Singleton<GuideManager>.Instance.guideMessagePrefab,
            coverMask.gameObject.GetRoot().transform);
        guideMessage.transform.localPosition = guidePos1;
        guideText = guideMessage.GetComponentInChildren<Text>();
    }

    public void Update()
    {
        if (frame == 0)
        {
            Singleton<GameManager>.Instance.GamePause(true);
            coverMask.gameObject.SetActive(true);
            coverMask.ClearHoles();
            Guide1();
            
        }
        else if (frame == 1 && Input.GetMouseButtonDown(0))
        {
            Guide2();
        }
        else if (frame == 2 && Input.GetMouseButtonDown(0))
        {
            Guide3();
        }
        else if (frame == 3 && Input.GetMouseButtonDown(0))
        {
            Guide4();
        }
        else if (frame == 4 && Input.GetMouseButtonDown(0))
        {
            Guide5();
        }
        else if (frame == 8 && Input.GetMouseButtonDown(0))
        {
            coverMask.ClearHoles();
            coverMask.gameObject.SetActive(false);
            Singleton<GameManager>.Instance.GamePause(false);
            Singleton<GuideManager>.Instance.EndGuide(GuideEnum.GUIDE_ROOKIE);
            if (guideMessage != null)
            {
                Object.Destroy(guideMessage);
            }

            if (guideDrag != null)
            {
                Object.Destroy(guideDrag);
            }
        }
    }

    public void ChangeFrameOutside()
    {
        // Each outside call moves exactly one step; calls at other frames are ignored.
        if (frame == 5)
        {
            Guide6();
        }
        else if (frame == 6)
        {
            Guide7();
        }
        else if (frame == 7)
        {
            Guide8();
        }
    }

    private void Guide1()
    {
        frame = 1;
        guideText.text = "疫情趋于缓和，\n烧烤店终于能重新开张了！";
    }

    private void Guide2()
    {
        frame = 2;
        guideText.text = "好久没烧烤了吧，\n让我来带你热热身~";
    }

    private void Guide3()
    {
        frame = 3;
        guideText.text = "接下来我会教你如何烧烤~";
    }

    private void Guide4()
    {
        frame = 4;
        
        coverMask.ClearHoles();
        RectHole rectHole = new RectHole();

        {
            // The hole covers role 1 from RoleManager, mapped from its root canvas into the mask's
            // canvas as in the golden guide.
            Role role = Singleton<RoleManager>.Instance.GetRoleObj(1);
            RectTransform roleTransform = CommonTools.GetRoot(role.gameObject).transform as RectTransform;
            RectTransform maskTransform = CommonTools.GetRoot(coverMask.gameObject).transform as RectTransform;
            rectHole.centerPos = CommonTools.OtherCanvasPlace(roleTransform, maskTransform,
                CommonTools.GetRootPosition(role.transform));
            rectHole.width = (role.transform as RectTransform).rect.width;
            rectHole.height = (role.transform as RectTransform).rect.height;
            coverMask.AddHole(rectHole);
        }
        
        guideMessage.transform.localPosition = guidePos4;
        guideText.text = "客人点的订单会显示在这里"; 
    }

    private void Guide5()
    {
        frame = 5;
        coverMask.ClearHoles();
        RectHole rectHole = new RectHole();
        {
            // The rectangular hole sits over the current map's guide cell at its exact size.
            Cell cell = Singleton<GridManager>.Instance.currentMap.GetGuideCell();
            rectHole.centerPos = cell.transform.GetRootPosition();
            rectHole.width = (cell.transform as RectTransform).rect.width;
            rectHole.height = (cell.transform as RectTransform).rect.height;
            coverMask.AddHole(rectHole);
        }

        CircleHole circleHole = new CircleHole();
        {
            GameObject placeObj = Singleton<ButtonManager>.Instance.buttonPlaces[0];
            RectTransform placeTransform = CommonTools.GetRoot(placeObj.gameObject).transform as RectTransform;
            RectTransform maskTransform = CommonTools.GetRoot(coverMask.gameObject).transform as RectTransform;
            circleHole.centerPos = CommonTools.OtherCanvasPlace(placeTransform, maskTransform,
                CommonTools.GetRootPosition(placeObj.transform));
            // The circle covers the first button place with a fixed radius of 80, so both the
            // source and the target cell stay open.
            circleHole.radius = 80;
            coverMask.AddHole(circleHole);
        }
        
        guideDrag = Object.Instantiate(Singleton<GuideManager>.Instance.guideDragPrefab,
            coverMask.gameObject.GetRoot().transform);
        GuideDrag dragControl = guideDrag.transform.Find("point").gameObject.GetComponent<GuideDrag>();
        // Hint endpoints are offset from the hole centers; a circle centered at (-200, -600)
        // starts the pointer at (-160, -640).
        dragControl.startPos = circleHole.centerPos + new Vector2(40, -40);
        dragControl.endPos = rectHole.centerPos + new Vector2(25, -40);

        guideMessage.transform.localPosition = guidePos5;
        guideText.text = "将订单所需食材拖至烤盘";

        // rookie_putfood stays raised until Guide6, the next outside call.
        Singleton<GuideManager>.Instance.rookie_putfood = true;
    }

    private void Guide6()
    {
        frame = 6;
        Singleton<GuideManager>.Instance.rookie_putfood = false;

        if (guideDrag != null)
        {
            Object.Destroy(guideDrag);
            guideDrag = null;
        }
        coverMask.ClearHoles();
        // The mask is hidden and the game unpaused, so the game runs normally while
        // rookie_waitdone is raised.
        coverMask.gameObject.SetActive(false);
        guideMessage.transform.localPosition = guidePos1;
        guideText.text = "耐心等待食物烤熟";
        Singleton<GuideManager>.Instance.rookie_waitdone = true;
        Singleton<GameManager>.Instance.GamePause(false);
    }

    private void Guide7()
    {
        frame = 7;
        Singleton<GuideManager>.Instance.rookie_waitdone = false;
        // The game is paused again and the mask reshown before new holes are cut.
        Singleton<GameManager>.Instance.GamePause(true);

        coverMask.gameObject.SetActive(true);
        coverMask.ClearHoles();
        RectHole rectHole = new RectHole();
        {
            Cell cell = Singleton<GridManager>.Instance.currentMap.GetGuideCell();
            rectHole.centerPos = cell.transform.GetRootPosition();
            // The cell hole is shifted by (3, 3) and grown by 6 per side length; a cell centered
            // at (100, 200) gives a hole centered at (103, 203).
            rectHole.centerPos += new Vector2(3, 3);
            rectHole.width = (cell.transform as RectTransform).rect.width + 6;
            rectHole.height = (cell.transform as RectTransform).rect.height + 6;
            coverMask.AddHole(rectHole);
        }

        {
            RectHole rectHole2 = new RectHole();
            Role role = Singleton<RoleManager>.Instance.GetRoleObj(1);
            RectTransform roleTransform = CommonTools.GetRoot(role.gameObject).transform as RectTransform;
            RectTransform maskTransform = CommonTools.GetRoot(coverMask.gameObject).transform as RectTransform;
            rectHole2.centerPos = CommonTools.OtherCanvasPlace(roleTransform, maskTransform,
                CommonTools.GetRootPosition(role.transform));
            rectHole2.width = (role.transform as RectTransform).rect.width;
            rectHole2.height = (role.transform as RectTransform).rect.height;
            coverMask.AddHole(rectHole2);

            guideDrag = Object.Instantiate(Singleton<GuideManager>.Instance.guideDragPrefab,
                coverMask.gameObject.GetRoot().transform);
            GuideDrag dragControl = guideDrag.transform.Find("point").gameObject.GetComponent<GuideDrag>();
            // The pointer starts from the shifted cell hole, so that example starts it at (128,
            // 163), and it moves to the role at speed 500 instead of the default 200.
            dragControl.startPos = rectHole.centerPos + new Vector2(25, -40);
            dragControl.endPos = rectHole2.centerPos + new Vector2(30, -100);
            dragControl.speed = 500;
        }

        guideMessage.transform.localPosition = guidePos1;
        guideText.text = "将烤熟的食物传递给顾客";
        Singleton<GuideManager>.Instance.rookie_givefood = true;
    }

    private void Guide8()
    {
        frame = 8;
        // Lowering rookie_givefood and removing the drag hint close the previous step before the
        // final hole is cut.
        Singleton<GuideManager>.Instance.rookie_givefood = false;

        if (guideDrag != null)
        {
            Object.Destroy(guideDrag);
            guideDrag = null;
        }
        coverMask.ClearHoles();
        
        RectHole rectHole = new RectHole();
        // The final hole uses fixed mask coordinates rather than any object's position.
        rectHole.centerPos = new Vector2(-180, 640);
        rectHole.width = 460;
        rectHole.height = 150;
        coverMask.AddHole(rectHole);

        guideMessage.transform.localPosition = guidePos8;
        guideText.text = "至少完成一颗星才能开启下一关";
    }
}
