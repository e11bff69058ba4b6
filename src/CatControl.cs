/*
 * Drives one cat that slides in from the screen edge to a food's cell, waits, then retreats and
 * destroys itself. EventManager spawns it and calls MoveToFood, which sets the side, path and
 * speeds and starts the approach. Update moves it according to its state. OnDecTimingCount counts
 * down the wait and takes the food when the wait ends, and a click during the approach or wait
 * sends the cat back empty. On destroy it unregisters from GameManager and TimeControl and
 * releases its row in EventManager through takeY.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CatControl : MonoBehaviour, IPointerClickHandler, Pauser, DecTimeCounting
{
    public FoodHandler food { get; private set; } = null;
    public Sprite[] catSprites;
    /// <summary>
    /// Horizontal distance from center at which the cat starts and to which it returns.
    /// </summary>
    public float holdx = 730f;
    /// <summary>
    /// Seconds for the approach; backTime below is the same for the retreat, and MoveToFood turns
    /// both into speeds.
    /// </summary>
    public float outTime = 0.5f;
    /// <summary>
    /// Number of OnDecTimingCount calls the cat waits at the food before taking it.
    /// </summary>
    public int stayTime = 2;
    public float backTime = 0.5f;

    private float outSpeed = 400f;
    private float backSpeed = 400f;
    private int stayCount = 0;
    private Vector3 holdPos = new Vector3();
    private Vector3 targetPos = new Vector3();
    /*
     * state:
     * 0:hold
     * 1:show
     * 2:wait
     * 3:back
     */
    private byte state = 0;
    private Image image;
    private bool boPausing = false;

    /// <summary>
    /// Row of the food, negated when the cat comes from the right, so EventManager can tell the two
    /// sides of a row apart.
    /// </summary>
    private float takeY = 0;

    private void Awake()
    {
        image = GetComponent<Image>();
        GameManager.Instance.RegistPauser(this);
        TimeControl.Instance.RegistDTC(this);
    }

    private void Update()
    {
        if (boPausing)
        {
            return;
        }
        switch (state)
        {
            case 0:
                break;
            case 1:
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, Time.deltaTime * outSpeed);
                // Snaps to the target once within 0.5 units and then waits stayTime counts. The
                // cat guide starts on arrival until it is recorded as done.
                if(Vector3.Distance(transform.localPosition, targetPos) <= 0.5f)
                {
                    transform.localPosition = targetPos;
                    state = 2;
                    stayCount = stayTime;

                    if (!Singleton<RecordManager>.Instance.IsGuideDone(GuideEnum.GUIDE_CAT))
                    {
                        Singleton<GuideManager>.Instance.StartGuide(new CatGuide(gameObject));
                    }
                }
                break;
            case 2:
                break;
            case 3:
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, holdPos, Time.deltaTime * backSpeed);
                // Reaching the hold position destroys the cat, which runs OnDestroy and frees its
                // row in EventManager.
                if (Vector3.Distance(transform.localPosition, holdPos) <= 0.5f)
                {
                    transform.localPosition = holdPos;
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }
    }

    public void OnDecTimingCount()
    {
        // Only the waiting state counts down; with stayTime 2, the second call makes the food
        // disappear and starts the retreat.
        if(state != 2)
        {
            return;
        }
        --stayCount;
        if(stayCount <= 0)
        {
            food.Disappear();
            state = 3;
            Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CAT_BACK);
        }
    }

    private void OnDestroy()
    {
        GameManager.Instance.RemovePauser(this);
        TimeControl.Instance.RemoveDTC(this);

        // Releases this cat's count and row in EventManager, whether it left with the food or was
        // clicked away.
        EventManager.Instance.RemoveCat(takeY);
    }

    public void Pause(bool boPause)
    {
        boPausing = boPause;
    }

    public float MoveToFood(FoodHandler foodH, List<float> takeYs)
    {
        food = foodH;
        food.boCatCatch = true;

        // A fresh Random seeded from a new Guid picks the sprite on each call.
        image.sprite = catSprites[new System.Random(System.Guid.NewGuid().GetHashCode()).Next(0, catSprites.Length)];

        Cell cell = food.centerCell;
        takeY = cell.mappos.y;
        // Food left of center is approached from the left edge and food right of center from the
        // right, with the cat stopping 276 units beyond the cell on its own side. Example: with
        // cell x -200 and holdx 730, the cat starts at -730 and stops at -476.
        if (cell.transform.localPosition.x < 0)
        {
            transform.localPosition = new Vector3(-holdx, cell.transform.localPosition.y, 0);
            holdPos = transform.localPosition;
            targetPos = new Vector3(cell.transform.localPosition.x - 276, cell.transform.localPosition.y, 0);
        }
        else if (cell.transform.localPosition.x > 0)
        {
            // Turned half a circle so the cat faces left when it enters from the right.
            transform.localRotation = Quaternion.Euler(0, 0, 180);

            transform.localPosition = new Vector3(holdx, cell.transform.localPosition.y, 0);
            holdPos = transform.localPosition;
            targetPos = new Vector3(cell.transform.localPosition.x + 276, cell.transform.localPosition.y, 0);

            takeY = -takeY;
        }
        else
        {
            // A centered food picks a random side unless its row is already taken on one side,
            // which forces the other. A stored left-entry takeY sends this cat right, and a stored
            // negated value sends it left.
            bool boLeft = new System.Random(System.Guid.NewGuid().GetHashCode()).Next(0, 2) == 0;
            if (takeYs.Contains(takeY))
            {
                boLeft = false;
            }
            else if (takeYs.Contains(-takeY))
            {
                boLeft = true;
            }
            if (boLeft)
            {
                transform.localPosition = new Vector3(-holdx, cell.transform.localPosition.y, 0);
                holdPos = transform.localPosition;
                targetPos = new Vector3(cell.transform.localPosition.x - 276, cell.transform.localPosition.y, 0);
            }
            else
            {
                transform.localRotation = Quaternion.Euler(0, 0, 180);

                transform.localPosition = new Vector3(holdx, cell.transform.localPosition.y, 0);
                holdPos = transform.localPosition;
                targetPos = new Vector3(cell.transform.localPosition.x + 276, cell.transform.localPosition.y, 0);

                takeY = -takeY;
            }
        }


        // Speeds fit the path to the set times: 254 units with outTime 0.5 gives 508 units per
        // second.
        float distance = Vector3.Distance(transform.localPosition, targetPos);
        outSpeed = distance / outTime;
        backSpeed = distance / backTime;
        state = 1;

        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CAT_SHOW);

        return takeY;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks act only during the approach or the wait. Until the cat guide is done, clicks
        // during the approach are ignored so the guide can start on arrival. Clearing boCatCatch
        // leaves the food in place as the cat retreats.
        if (state == 1 || state == 2)
        {
            if(!Singleton<RecordManager>.Instance.IsGuideDone(GuideEnum.GUIDE_CAT) && state == 1)
            {
                return;
            }
            food.boCatCatch = false;
            state = 3;
            Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CAT_CLICK);

            if (Singleton<GuideManager>.Instance.cat_wait)
            {
                Singleton<GuideManager>.Instance.ChangeFrameOutside();
            }
        }
    }
}
