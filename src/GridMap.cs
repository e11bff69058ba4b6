/*
 * Builds and runs one level's grid. Draw lays out width×height cells 90 units apart around
 * centerPos and marks the listed block cells. A piece being dragged is held as tempFood; each
 * frame Update moves it with the pointer and, whenever the cell under its anchor changes, repaints
 * a preview showing which target cells are free (USED colour) or taken (ERROR colour).
 * PutDownTempFood checks every offset of the piece against the grid, then either commits it by
 * marking cells and starting cooking or destroys it, and hides all overlays. Placed foods are kept
 * for catching, removal and cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridMap : MonoBehaviour
{
    public GameObject cellPrefab;
    public GameObject cellFirePrefab;
    public int width;
    public int height;
    /// <summary>
    /// Grid coordinates as (column, row), rounded to integers in Draw.
    /// </summary>
    public List<Vector2> blockCells;

    public int mapkey;
    public Vector3 centerPos = new Vector3(-100, -15, 0f);

    private List<Cell> cells = new List<Cell>();
    /// <summary>
    /// Indexed [column, row], the same as each cell's mappos.
    /// </summary>
    private Cell[,] cellMap;

    private GameObject tempFood = null;
    private List<FoodHandler> foods = new List<FoodHandler>();
    /// <summary>
    /// Lets Update repaint only when the anchor moves onto a different cell.
    /// </summary>
    private Cell lastCenterCell = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Draw(Canvas playCanvas)
    {
        cellMap = new Cell[width, height];
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++)
            {
                GameObject cell = Object.Instantiate(cellPrefab);
                cell.transform.SetParent(playCanvas.transform);
                // Cells are centred on centerPos. With width 9 the x offset is i*90 - 360, so
                // columns run from -460 (i=0) to 260 (i=8) when centerPos.x is -100.
                cell.transform.localPosition = centerPos + new Vector3(i * 90, j * 90, 0) - new Vector3((width - 1) * 90f / 2, (height - 1) * 90f / 2, 0);
                cell.transform.localScale = new Vector3(1, 1, 1);

                Cell cellhd = cell.GetComponent<Cell>();
                cells.Add(cellhd);
                cellhd.mappos = new Vector2(i, j);
                // Overlays stay hidden until a drag starts.
                cellhd.ChangeColor(CellState.NORMAL);
                cellMap[i, j] = cellhd;
            }
        }
        foreach (Vector2 pt in blockCells)
        {
            int xx = Mathf.RoundToInt(pt.x), yy = Mathf.RoundToInt(pt.y);
            // Block entries outside the grid are skipped.
            if (xx >= 0 && xx < cellMap.GetLength(0) &&
                yy >= 0 && yy < cellMap.GetLength(1))
            {
                Cell blockCell = cellMap[xx, yy];
                blockCell.SetBlock(true);
            }
        }
    }

    /// <summary>
    /// Losing focus mid-drag would lose the pointer-up, so the dragged piece is destroyed and every
    /// overlay hidden.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            if (tempFood != null)
            {
                RemoveTempFood(true);
            }
            foreach (Cell cell in cells)
            {
                cell.ChangeColor(CellState.NORMAL);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (this.tempFood != null)
        {
            // With half-open hit boxes, at most one cell matches the anchor.
            Cell curCenterCell = GetCenterCell();
            if (curCenterCell != null)
            {
                tempFood.GetComponent<FoodHandler>().MoveWithMouse();
                if (curCenterCell != lastCenterCell) {
                    lastCenterCell = curCenterCell;
                    // No preview is drawn during the rookie placement guide.
                    if (!GuideManager.Instance.rookie_putfood) {

                        // Every cell is first reset to its flag colour, which erases the previous
                        // preview.
                        foreach (Cell cell in cells)
                        {
                            cell.ChangeColor();
                        }
                        
                        List<Vector2> relatePos = tempFood.GetComponent<FoodHandler>().GetAllRelatePos();
                        foreach (Vector2 rPos in relatePos)
                        {
                            // Example: centre mappos (2,1) with rotated offset (0,-1) gives (2,0).
                            // Rounding absorbs the float error left by the rotation.
                            Vector2 curPos = curCenterCell.mappos + rPos;
                            int x = Mathf.RoundToInt(curPos.x);
                            int y = Mathf.RoundToInt(curPos.y);
                            // Offsets that fall off the grid are simply not shown; PutDownTempFood
                            // rejects them.
                            if (x < 0 || y < 0)
                            {
                                continue;
                            }
                            if (x >= cellMap.GetLength(0) || y >= cellMap.GetLength(1))
                            {
                                continue;
                            }
                            Cell searchCell = cellMap[x, y];
                            if (searchCell != null)
                            {
                                if (searchCell.boBlock || searchCell.boUsed || searchCell.boFired)
                                {
                                    searchCell.ChangeColor(CellState.ERROR);
                                }
                                else
                                {
                                    searchCell.ChangeColor(CellState.USED);
                                }
                            }
                        }

                    }
                }
            }
            else {
                // The anchor has left the grid, so the preview is cleared once, not every frame.
                if (lastCenterCell != null) {
                    lastCenterCell = null;
                    
                    if (!GuideManager.Instance.rookie_putfood) {
                        foreach (Cell cell in cells)
                        {
                            cell.ChangeColor();
                        }
                    }
                }

                tempFood.GetComponent<FoodHandler>().MoveWithMouse();
            }
        }
    }

    /// <summary>
    /// Collects placed foods, skipping the one currently held, burnt ones and ones already caught.
    /// For a centre cell right of x=0 the negated row is looked up in takeYs; for one left of x=0
    /// the row itself is looked up. A centre cell exactly at x=0 passes both checks.
    /// </summary>
    public FoodHandler[] GetAllCatchFoods(List<float> takeYs) {
        List<FoodHandler> result = new List<FoodHandler>();
        foreach (FoodHandler food in foods) {
            if (food == Singleton<RoleManager>.Instance.currentFood) {
                continue;
            }
            if (food.IsDestroyed() || food.boCatCatch) {
                continue;
            }
            // centerCell is set for every listed food, because PutDownTempFood calls MoveToCell
            // before adding it.
            if (food.centerCell.transform.localPosition.x > 0) {
                if (takeYs.Contains(-food.centerCell.mappos.y)) {
                    continue;
                }
            }
            if (food.centerCell.transform.localPosition.x < 0) {
                if (takeYs.Contains(food.centerCell.mappos.y)) {
                    continue;
                }
            }
            result.Add(food);
        }
        return result.ToArray();
    }

    /// <summary>
    /// A cell counts as free only when it is not blocked, used or burning.
    /// </summary>
    public Cell[] GetFreeCells() {
        List<Cell> result = new List<Cell>();
        foreach (Cell cell in cells) {
            if (cell.boBlock || cell.boUsed || cell.boFired) {
                continue;
            }
            result.Add(cell);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Tears the level down: the dragged piece, every placed food and every cell.
    /// </summary>
    public void Clear()
    {
        if (tempFood != null)
        {
            RemoveTempFood(true);
        }
        foreach (FoodHandler food in foods)
        {
            Destroy(food.gameObject);
        }
        foods.Clear();

        foreach (Cell cell in cells)
        {
            Destroy(cell.gameObject);
        }
        cells.Clear();
        // Holds no cells until the next Draw allocates a width×height array.
        cellMap = new Cell[9, 5];
    }

    public void AddTempFood(GameObject food)
    {
        // Only one piece can be dragged at a time; FoodButtonHandler checks CanGenerateTempFood
        // before calling.
        if (tempFood != null)
        {
            Debug.LogError("RepeatTempFood");
            return;
        }
        tempFood = food;

        // Shows the free, used and blocked colours as soon as a drag starts.
        if (!GuideManager.Instance.rookie_putfood) {
            foreach (Cell cell in cells)
            {
                cell.ChangeColor();
            }
        }
    }

    /// <summary>
    /// false is passed after a successful placement, so the object stays on as a placed food.
    /// </summary>
    public void RemoveTempFood(bool boDestroy)
    {
        if (boDestroy)
        {
            Object.Destroy(tempFood);
        }
        tempFood = null;
    }

    /// <summary>
    /// Returns null when the anchor is over no cell. It needs tempFood to be set, because
    /// IsCenterCell reads its FoodHandler.
    /// </summary>
    public Cell GetCenterCell()
    {
        Cell centerCell = null;
        foreach (Cell cell in cells)
        {
            if (cell.IsCenterCell(tempFood))
            {
                centerCell = cell;
                break;
            }
        }
        return centerCell;
    }

    public void PutDownTempFood()
    {
        if (tempFood == null)
        {
            return;
        }

        // Two passes: every offset is checked first and cells are marked only if all pass, so a
        // rejected piece never leaves some cells marked.
        Cell centerCell = GetCenterCell();
        bool boPut = true;

        if (centerCell != null)
        {
            List<Vector2> relatePos = tempFood.GetComponent<FoodHandler>().GetAllRelatePos();
            // During the rookie guide only the guide cell is accepted as a centre.
            if (GuideManager.Instance.rookie_putfood && centerCell != GetGuideCell()) {
                boPut = false;
            }
            else {
                foreach (Vector2 rPos in relatePos) {
                    Vector2 curPos = centerCell.mappos + rPos;
                    int x = Mathf.RoundToInt(curPos.x);
                    int y = Mathf.RoundToInt(curPos.y);
                    if (x < 0 || y < 0) {
                        boPut = false;
                        break;
                    }
                    if (x >= cellMap.GetLength(0) || y >= cellMap.GetLength(1)) {
                        boPut = false;
                        break;
                    }
                    Cell searchCell = cellMap[x, y];
                    // Burning cells reject placement as well as blocked and used ones.
                    if (searchCell == null || searchCell.boBlock || searchCell.boUsed || searchCell.boFired) {
                        boPut = false;
                        break;
                    }
                }
            }

            if (boPut)
            {
                FoodHandler foodHandler = tempFood.GetComponent<FoodHandler>();
                foreach (Vector2 rPos in relatePos)
                {
                    Vector2 curPos = centerCell.mappos + rPos;
                    Cell searchCell = cellMap[Mathf.RoundToInt(curPos.x), Mathf.RoundToInt(curPos.y)];
                    // SetRelatedCell also marks the cell used; the second call leaves it
                    // unchanged.
                    searchCell.SetUsed(true);
                    foodHandler.SetRelatedCell(searchCell);
                }
                
                // MoveToCell sets centerCell, which GetAllCatchFoods reads; OnPutDown then starts
                // the cooking timer.
                foodHandler.MoveToCell(centerCell);
                foodHandler.OnPutDown();
                foods.Add(foodHandler);
            }
        }
        else
        {
            boPut = false;
        }
        // The piece is destroyed only when it was not placed.
        RemoveTempFood(!boPut);

        foreach (Cell cell in cells)
        {
            cell.ChangeColor(CellState.NORMAL);
        }

        // The guide advances only after a successful placement.
        if (GuideManager.Instance.rookie_putfood && boPut) {
            GuideManager.Instance.ChangeFrameOutside();
        }
    }

    public bool CanGenerateTempFood()
    {
        if (GameManager.Instance.boGaming && this.tempFood == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dropped from the list before destruction so later scans no longer see it.
    /// </summary>
    public void RemoveFood(FoodHandler food) {
        foods.Remove(food);
        Object.Destroy(food.gameObject);
    }

    /// <summary>
    /// Cell (0,0) is the bottom-left one, since row j raises y in Draw.
    /// </summary>
    public Cell GetGuideCell() {
        return cellMap[0, 0];
    }
}
