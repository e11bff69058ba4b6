/*
 * Singleton that runs at most one Guide at a time. StartGuide rejects a second guide, hands the
 * cover mask to the new one and moves this object to draw on top; Update ticks the active guide
 * each frame. The public flags are read by game code to limit input and to decide when to call
 * ChangeFrameOutside, which forwards to the current guide. EndGuide clears the guide and reports
 * it to RecordManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : Singleton<GuideManager> {
    public bool rookie_putfood = false;
    public bool rookie_waitdone = false;
    public bool rookie_givefood = false;
    public bool cat_wait = false;
    public bool fire_wait = false;

    private GuideCoverMask coverMask;
    private Guide curGuide;
    public GameObject guideMessagePrefab;
    public GameObject guideClickPrefab;
    public GameObject guideDragPrefab;

    void Start() {
        coverMask = transform.Find("cover").GetComponent<GuideCoverMask>();
        // The mask stays hidden until a guide uses it.
        coverMask.gameObject.SetActive(false);
    }

    void Update() {
        if (curGuide != null) {
            curGuide.Update();
        }
    }

    public void StartGuide(Guide guide)
    {
        if (curGuide != null) {
            Debug.LogError("[Guide] repeat guide!");
            return;
        }
        // Drawn after its siblings, so the guide overlay sits above the rest of the UI.
        transform.SetAsLastSibling();

        guide.StartGuide(coverMask);
        curGuide = guide;
    }

    public void EndGuide(GuideEnum guideEnum) {
        curGuide = null;
        Singleton<RecordManager>.Instance.EndGuide(guideEnum);
    }

    public void ChangeFrameOutside() {
        if (curGuide != null) {
            curGuide.ChangeFrameOutside();
        }
    }
}
