/*
 * Pages the current level's food buttons four at a time into fixed slots. Start maps each button
 * prefab's food key to its handler. Init, called later at game start, picks the buttons listed in
 * the chapter config and draws page 0. RefreshButtons moves between pages and toggles the left and
 * right arrows, while GetRandomKey and GetSmallSprite answer lookups against the same data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonManager : Singleton<ButtonManager>, GameInitializer
{
    public List<GameObject> buttons;
    /// <summary>
    /// Filled once in Start; a later button with the same food key replaces an earlier one.
    /// </summary>
    public Dictionary<int, FoodButtonHandler> buttonsByKey = new Dictionary<int, FoodButtonHandler>();
    public List<GameObject> buttonPlaces;
    public GameObject leftObj;
    public GameObject rightObj;
    private int currentPage = 0;
    /// <summary>
    /// Button prefabs for this level in config order; page p shows entries 4p to 4p+3.
    /// </summary>
    public List<GameObject> currentButtons { get; private set; } = new List<GameObject>();
    private System.Random random = new System.Random();

    private void Start()
    {
        foreach (var temp in buttons)
        {
            FoodButtonHandler buttonHandler = temp.GetComponent<FoodButtonHandler>();
            FoodHandler foodHandler = buttonHandler.foodPrefab.GetComponent<FoodHandler>();
            int key = foodHandler.foodKey;
            buttonsByKey[key] = buttonHandler;
        }
    }

    public void Init()
    {
        currentButtons.Clear();

        ChapterSectionConfig config = GameManager.Instance.GetCurrentChapterConfig();
        foreach (int key in config.foods)
        {
            // A key in the config with no button registered in Start throws KeyNotFoundException,
            // so Start must have run before Init.
            currentButtons.Add(buttonsByKey[key].gameObject);
        }
        // Each level opens on its first page; passing 0 redraws without moving.
        currentPage = 0;
        RefreshButtons(0);
    }

    public void RefreshButtons(int inc)
    {
        // A back move is refused only on the first page, and a forward move is refused when its
        // first entry would be past the end. With 10 buttons, moving from page 1 to page 2 passes
        // (8 < 10), but moving from page 2 to page 3 is refused (12 >= 10).
        if(inc < 0 && currentPage == 0)
        {
            return;
        }
        if(inc > 0 && (currentPage + inc) * 4 >= currentButtons.Count)
        {
            return;
        }

        currentPage += inc;
        for (int i = 0; i < 4; ++i)
        {
            int index = currentPage * 4 + i;
            GameObject obj = buttonPlaces[i];
            // Each slot is cleared before drawing, so slots past the last button stay empty, like
            // slots 2 and 3 on page 2 of 10 buttons.
            CommonTools.ClearChildren(obj);
            if (index < currentButtons.Count)
            {
                Instantiate(currentButtons[index], obj.transform);
            }
        }

        if (currentPage == 0)
        {
            leftObj.SetActive(false);
        }
        else
        {
            leftObj.SetActive(true);
        }
        // The right arrow shows only while a later page has entries; with 8 buttons, page 1 ends
        // at entry 8, so the arrow hides.
        if (currentPage * 4 + 4 >= currentButtons.Count)
        {
            rightObj.SetActive(false);
        }
        else
        {
            rightObj.SetActive(true);
        }
    }

    /// <summary>
    /// Collects the food keys of current buttons that appear in roleFoods and picks one uniformly,
    /// so a key repeated in currentButtons is weighted by its count. Returns 0 when nothing
    /// matches.
    /// </summary>
    public int GetRandomKey(int[] roleFoods)
    {
        List<int> keys = new List<int>();
        foreach (var temp in currentButtons)
        {
            FoodButtonHandler buttonHandler = temp.GetComponent<FoodButtonHandler>();
            FoodHandler foodHandler = buttonHandler.foodPrefab.GetComponent<FoodHandler>();
            int key = foodHandler.foodKey;
            for(int i = 0; i < roleFoods.Length; ++i)
            {
                if(key == roleFoods[i])
                {
                    keys.Add(key);
                    break;
                }
            }
        }
        if (keys.Count == 0)
        {
            return 0;
        }
        else
        {
            int index = random.Next(0, keys.Count);
            return keys[index];
        }
    }

    public Sprite GetSmallSprite(int foodKey)
    {
        // Looks up among all registered buttons, not only this level's; an unknown key throws.
        FoodButtonHandler buttonHandler = buttonsByKey[foodKey];
        return buttonHandler.smallSprite;
    }
}
