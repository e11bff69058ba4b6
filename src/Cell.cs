/*
 * One grid square of the play area. It keeps block, used and fire flags, paints its Image from
 * those flags or from an explicit CellState, and tests whether the dragged food's anchor point
 * lies over it. GridMap sets the flags during placement and calls ChangeColor to redraw. A block
 * overrides use, so a blocked cell can never become used. Fire is spawned as a child of this cell,
 * which lets the Fire component find this cell through its parent when the fire is put out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
    public Vector2 mappos;// x:col, y:row
    private Image image;

    public bool boBlock { get; private set; } = false;
    public bool boUsed { get; private set; } = false;
    public bool boFired { get; private set; } = false;

    /// <summary>
    /// Zero alpha, so the NORMAL state hides the cell overlay entirely.
    /// </summary>
    public static Color normalColor = new Color(1f, 1f, 1f, 0f);
    public static Color freeColor = new Color(224 / 255.0f, 224 / 255.0f, 224 / 255.0f, 120 / 255.0f);
    public static Color usedColor = new Color(0f, 0f, 1f, 120 / 255.0f);
    public static Color errorColor = new Color(1f, 0f, 0f, 120 / 255.0f);
    public static Color blockColor = new Color(25 / 255.0f, 25 / 255.0f, 25 / 255.0f, 150 / 255.0f);

    void Awake()
    {
        image = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Setting a block also clears the used flag. Clearing a block leaves used false rather than
    /// restoring its earlier value.
    /// </summary>
    public void SetBlock(bool boBlock)
    {
        this.boBlock = boBlock;
        if (this.boBlock)
        {
            this.boUsed = false;
        }
    }

    /// <summary>
    /// Ignored while blocked, so used can only be true on a non-blocked cell. Otherwise the two
    /// branches amount to assigning use.
    /// </summary>
    public void SetUsed(bool use)
    {
        if (!this.boBlock)
        {
            if (!this.boUsed && use)
            {
                this.boUsed = true;
            }
            else if (this.boUsed && !use)
            {
                this.boUsed = false;
            }
        }
    }

    /// <summary>
    /// Block takes priority over used. The fired flag is not consulted here, so a burning cell that
    /// is not used shows freeColor.
    /// </summary>
    public void ChangeColor()
    {
        if (boBlock)
        {
            image.color = blockColor;
        }
        else if (boUsed)
        {
            image.color = usedColor;
        }
        else
        {
            image.color = freeColor;
        }
    }

    /// <summary>
    /// ERROR and NORMAL can only be shown through this overload. A state not listed leaves the
    /// colour unchanged.
    /// </summary>
    public void ChangeColor(CellState state)
    {
        switch (state)
        {
            case CellState.BLOCK:
                image.color = blockColor;
                break;
            case CellState.FREE:
                image.color = freeColor;
                break;
            case CellState.USED:
                image.color = usedColor;
                break;
            case CellState.NORMAL:
                image.color = normalColor;
                break;
            case CellState.ERROR:
                image.color = errorColor;
                break;
        }

    }

    /// <summary>
    /// The hit box is 90 by 90 (±45), matching the 90-unit spacing in GridMap.Draw, and half-open
    /// so a point on a shared edge belongs to one cell only. The cursor is shifted by the rotated
    /// deviation: a deviation of (45,0) on a piece rotated -90° becomes (0,-45), so the tested
    /// point is 45 units below the cursor.
    /// </summary>
    public bool IsCenterCell(GameObject food)
    {
        RectTransform playCanvasRT = Singleton<GridManager>.Instance.playCanvas.gameObject.GetComponent<RectTransform>();
        Vector3 mousePos = CommonTools.GetMousePositionInCanvas(playCanvasRT) + food.GetComponent<FoodHandler>().Deviation();
        Vector3 cellPos = this.transform.localPosition;
        if (cellPos.x - 45 <= mousePos.x && cellPos.x + 45 > mousePos.x && 
            cellPos.y - 45 <= mousePos.y && cellPos.y + 45 > mousePos.y)
        {
            return true;
        }
        return false;
    }

    public void TriggerFire() {
        boFired = true;
        // The fire is parented to this cell; Fire.OnPointerClick relies on that parent to clear
        // boFired.
        Object.Instantiate(Singleton<GridManager>.Instance.currentMap.cellFirePrefab, transform);
        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.FIRE_SHOW);
    }

    public void RemoveFireState() {
        boFired = false;
    }
}
