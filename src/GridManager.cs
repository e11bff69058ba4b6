/*
 * Holds the grid maps. OnAwake instantiates each map prefab and keys it by mapkey; DrawGrids
 * clears the current map and draws the requested one on playCanvas, and Clear(true) also clears
 * RoleManager at game end.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager : Singleton<GridManager>
{
    public Canvas playCanvas;
    public List<GameObject> mapPrefabs;

    public GridMap currentMap { get; private set; } = null;

    private Dictionary<int, GridMap> gridMaps = new Dictionary<int, GridMap>();

    public override void OnAwake()
    {
        foreach (GameObject prefab in mapPrefabs)
        {
            GameObject obj = Instantiate(prefab);
            if (obj != null)
            {
                GridMap gridMap = obj.GetComponent<GridMap>();
                if (gridMap != null)
                {
                    // Dictionary.Add throws if two prefabs share a mapkey.
                    gridMaps.Add(gridMap.mapkey, gridMap);
                }
            }
        }
    }

    public void DrawGrids(int key)
    {
        Clear(false);
        // An unknown key throws KeyNotFoundException after the old map has already been cleared.
        currentMap = gridMaps[key];
        gridMaps[key].Draw(playCanvas);
    }
    public void Clear(bool boEnd=false)
    {
        if(currentMap != null)
        {
            currentMap.Clear();
            currentMap = null;
        }

        if (boEnd)
        {
            Singleton<RoleManager>.Instance.Clear();
        }
    }
}
