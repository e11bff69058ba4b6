/*
 * Fills the failure panel's four score digit slots. Init finds them by child path, then
 * ShowFinalScore writes the digits of the absolute score from the left and blanks the remaining
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FailPanel : MonoBehaviour
{
    private List<Image> scoreImages = new List<Image>();

    public void Init()
    {
        for (int i = 1; i <= 4; ++i)
        {
            Image img = transform.Find("imgSettlementScore/imgScore/imgScoreNums/score" + i).gameObject.GetComponent<Image>();
            scoreImages.Add(img);
        }
    }

    public void ShowFinalScore(int score)
    {
        List<int> nums = new List<int>();
        int upper = Mathf.Abs(score);
        // Digits come out lowest first, so 42 gives 2, 4; they are written back as 4, 2, and the
        // third and fourth slots are emptied.
        while (upper >= 10)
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
        if (index < 4)
        {
            for (int i = index; i < 4; ++i)
            {
                Image img = scoreImages[i];
                img.sprite = null;
                img.color = Config.emptyColor;
            }
        }

    }
}
