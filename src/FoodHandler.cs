/*
 * A food piece on the grid. While dragged it follows the pointer; once placed it glides to its
 * centre cell and moves through RAW, COOKING, DONE and DESTROYED as its SingleCounting timer calls
 * OnStateDone. It records the cells it occupies and frees them in OnDestroy. Cooked or burnt food
 * can be picked up through RoleManager, and while held it stops catching raycasts so pointer
 * events reach what lies beneath; BackToPlanePosition restores both. Disappear shrinks it each
 * frame until GridMap removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FoodHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, ICanvasRaycastFilter
{
    /// <summary>
    /// Offset from the piece's pivot to the point matched against cells, in unrotated form;
    /// Deviation() applies the current rotation.
    /// </summary>
    public Vector3 deviation;
    /// <summary>
    /// Grid offsets of the occupied cells relative to the centre cell, before rotation.
    /// </summary>
    public List<Vector2> relatePos;
    private List<Cell> relatedCells = new List<Cell>();
    private CookState state = CookState.RAW;
    private SingleCounting counting;
    private Image image;
    public Sprite rawSprite;
    public Sprite doneSprite;
    public Sprite destroySprite;
    private bool isRaycastLocationValid = true;
    public int foodKey;
    public Cell centerCell { get; private set; }
    public FoodConfig foodConfig;
    private bool moving = false;
    private float speed = 200f;
    private Vector3 planePosition;
    private bool disappear = false;
    public bool boCatCatch = false;

    void Start()
    {
        counting = transform.Find("SingleCounting").gameObject.GetComponent<SingleCounting>();
        counting.gameObject.SetActive(false);
        image = this.gameObject.GetComponent<Image>();
        image.sprite = this.rawSprite;
        // Pixels whose alpha is below the threshold do not receive clicks.
        image.alphaHitTestMinimumThreshold = Config.alphaThreshold;
        foodConfig = Singleton<ResourceManager>.Instance.GetFoodConfig(foodKey);
    }

    void Update()
    {
        if (moving)
        {
            // speed was set in MoveToCell to ten times the starting distance, so the glide takes
            // about 0.1 s however far the piece is.
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, planePosition, speed * Time.deltaTime);
            if (Vector3.Distance(this.transform.localPosition, planePosition) < 0.05f)
            {
                this.transform.localPosition = planePosition;
                moving = false;
            }
        }

        if (disappear) {
            // Shrinks by 10 units of scale per second; from scale 1 this takes about 0.1 s. Only x
            // is read because the scale is kept uniform.
            float newScale = this.transform.localScale.x - Time.deltaTime * 10;
            if (newScale <= 0) {
                // GridMap drops it from its list and destroys it, which runs OnDestroy and frees
                // its cells.
                Singleton<GridManager>.Instance.currentMap.RemoveFood(this);
            }
            else {
                this.transform.localScale = new Vector3(newScale, newScale, 1);
            }
        }
    }

    public Vector3 Deviation()
    {
        return this.transform.localRotation * deviation;
    }

    /// <summary>
    /// planePosition subtracts the rotated deviation so that the anchor lands on the cell centre.
    /// This is the inverse of IsCenterCell, which adds the deviation to the cursor.
    /// </summary>
    public void MoveToCell(Cell centerCell)
    {
        this.centerCell = centerCell;
        planePosition = centerCell.transform.localPosition - Deviation();
        speed = Vector3.Distance(this.transform.localPosition, planePosition) * 10;
        moving = true;
    }

    public void MoveWithMouse()
    {
        RectTransform playCanvasRT = GridManager.Instance.playCanvas.gameObject.GetComponent<RectTransform>();
        this.transform.localPosition = CommonTools.GetMousePositionInCanvas(playCanvasRT);
    }

    /// <summary>
    /// Each offset is rotated by the piece's current rotation so that placement checks match the
    /// shape on screen.
    /// </summary>
    public List<Vector2> GetAllRelatePos()
    {
        List<Vector2> allPos = new List<Vector2>();
        foreach (Vector2 pos in this.relatePos)
        {
            allPos.Add(CommonTools.RotateRelatedVec(pos, this.transform.localRotation));
        }
        return allPos;
    }

    /// <summary>
    /// Called by GridMap for each occupied cell; OnDestroy later frees every cell added here.
    /// </summary>
    public void SetRelatedCell(Cell cell)
    {
        this.relatedCells.Add(cell);
        cell.SetUsed(true);
    }

    public void OnPutDown()
    {
        // Requires Start to have run, since counting and foodConfig are assigned there.
        state = CookState.COOKING;
        counting.gameObject.SetActive(true);
        counting.DoCounting(state, foodConfig.cookTime);
        GameManager.Instance.AddCounting(counting);
        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.PUT_FOOD);
    }

    /// <summary>
    /// Stops GameManager tracking the timer and frees every occupied cell so new food can be placed
    /// there.
    /// </summary>
    public void OnDestroy()
    {
        GameManager.Instance.RemoveCounting(counting);
        foreach (Cell cell in relatedCells)
        {
            cell.SetUsed(false);
        }
        relatedCells.Clear();
    }

    /// <summary>
    /// Called by SingleCounting when a countdown ends. The end of the cooking time makes the food
    /// DONE and starts the burnt timer; the end of that timer makes it DESTROYED and hides the
    /// timer. Calls in any other state do nothing.
    /// </summary>
    public void OnStateDone()
    {
        if (state == CookState.COOKING)
        {
            state = CookState.DONE;
            image.sprite = doneSprite;
            counting.DoCounting(CookState.DONE, foodConfig.burntTime);

            if (GuideManager.Instance.rookie_waitdone) {
                GuideManager.Instance.ChangeFrameOutside();
            }
        }
        else if (state == CookState.DONE)
        {
            state = CookState.DESTROYED;
            image.sprite = destroySprite;
            counting.gameObject.SetActive(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Food already caught by the cat cannot be picked up.
        if (boCatCatch)
            return;
        // Only cooked or burnt food can be picked up, and only while nothing else is held.
        if (state == CookState.DONE || state == CookState.DESTROYED)
        {
            if (Singleton<RoleManager>.Instance.IsFoodPickedUp())
            {
                return;
            }
            // Drawn last, so the held food appears on top of its siblings.
            transform.SetAsLastSibling();
            // Turning off raycasts lets drop targets under the held food receive pointer events.
            this.isRaycastLocationValid = false;
            Singleton<RoleManager>.Instance.PickUpFood(this);
        }
    }

    public bool IsDestroyed()
    {
        return state == CookState.DESTROYED;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Singleton<RoleManager>.Instance.OnFoodPutDown();
    }

    /// <summary>
    /// Returns the piece to its place on the grid after a drag and makes it clickable again.
    /// </summary>
    public void BackToPlanePosition()
    {
        this.transform.localPosition = planePosition;
        this.isRaycastLocationValid = true;
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return this.isRaycastLocationValid;
    }

    public void Disappear() {
        this.disappear = true;
    }
}
