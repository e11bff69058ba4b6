/*
 * Fills the end-of-level panel. Init looks up the score digit, star and level number images by
 * their child paths and shows the section number; ShowFinalStar and ShowFinalScore then set
 * sprites. GameManager calls Init before the Show methods, which read the lists that Init fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndPanel : MonoBehaviour
{
    /// <summary>
    /// Four score digit slots, left to right, filled by Init; each Init call appends to this list
    /// and to starImages.
    /// </summary>
    private List<Image> scoreImages = new List<Image>();
    private List<Image> starImages = new List<Image>();
    public Sprite fullStar;
    public Sprite emptyStar;
    private Image middle;
    private Image left;
    private Image right;

    public void Init()
    {
        for (int i = 1; i <= 4; ++i)
        {
            Image img = transform.Find("imgSettlementScore/imgScore/imgScoreNums/score" + i).gameObject.GetComponent<Image>();
            scoreImages.Add(img);
        }
        for (int i = 1; i <= 3; ++i)
        {
            Image img = transform.Find("imgSettlementStar/imgStar"+i).gameObject.GetComponent<Image>();
            starImages.Add(img);
        }

        middle = transform.Find("imgSettlementbg/imgLv/imgLvNum/Middle").gameObject.GetComponent<Image>();
        left = transform.Find("imgSettlementbg/imgLv/imgLvNum/Left").gameObject.GetComponent<Image>();
        right = transform.Find("imgSettlementbg/imgLv/imgLvNum/Right").gameObject.GetComponent<Image>();

        int section = GameManager.Instance.GetCurrentChapterConfig().section;
        // A one-digit section uses the centered image, and two digits use the left and right
        // images, so section 12 shows 1 then 2.
        if (section < 10)
        {
            middle.gameObject.SetActive(true);
            middle.sprite = Singleton<ResourceManager>.Instance.lvNumSprites[section];

            left.gameObject.SetActive(false);
            right.gameObject.SetActive(false);
        }
        else
        {
            left.gameObject.SetActive(true);
            right.gameObject.SetActive(true);

            int upper = section / 10;
            int lower = section % 10;
            left.sprite = Singleton<ResourceManager>.Instance.lvNumSprites[upper];
            right.sprite = Singleton<ResourceManager>.Instance.lvNumSprites[lower];

            middle.gameObject.SetActive(false);
        }
    }

    public void ShowFinalScore(int score)
    {
        List<int> nums = new List<int>();
        // The sign is dropped. Digits are gathered lowest first, so 305 yields 5, 0, 3, and the
        // loop below writes them into the slots from the left as 3, 0, 5.
        int upper = Mathf.Abs(score);
        while(upper >= 10)
        {
            nums.Add(upper % 10);
            upper /= 10;
        }
        nums.Add(upper);

        int index = 0;
        for (int i = nums.Count - 1; i >= 0; --i)
        {
            Image img = scoreImages[index];
            img.sprite = Singleton<ResourceManager>.Instance.scoreNumSprites[nums[i]];
            img.type = Image.Type.Simple;
            img.preserveAspect = true;
            img.color = Config.fillColor;
            ++index;
        }
        // Slots after the last digit lose their sprite and take the empty color, so 305 blanks the
        // fourth slot. A score of 0 fills one slot.
        if (index < 4)
        {
            for(int i = index; i < 4; ++i)
            {
                Image img = scoreImages[i];
                img.sprite = null;
                img.color = Config.emptyColor;
            }
        }

    }

    public void ShowFinalStar(int star)
    {
        // Star s is full when s <= star: a star value of 2 gives full, full, empty, and 0 or less
        // leaves all three empty.
        for (int s = 1; s <= 3; ++s)
        {
            Image img = starImages[s-1];
            if (s <= star)
            {
                img.sprite = fullStar;
            }
            else
            {
                img.sprite = emptyStar;
            }
        }
    }
}
