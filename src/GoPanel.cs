/*
 * Fills the level-start panel each time it is enabled. The title shows the current level as one or
 * two digit images, and the score area shows the level's third star score as up to four digit
 * images. Awake looks up the image references once, so the child paths must exist before the first
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GoPanel : MonoBehaviour {

	//标题关卡数显示
	private Image titleNL;
	private Image titleNR;
	private Image titleNM;

	//分数显示
	private List<Image> scoreNumbers = new List<Image>();


	private void Awake () {
		titleNL = transform.Find ("smallGameStartBg/Title/NL").gameObject.GetComponent<Image> ();
		titleNR = transform.Find ("smallGameStartBg/Title/NR").gameObject.GetComponent<Image> ();
		titleNM = transform.Find ("smallGameStartBg/Title/NM").gameObject.GetComponent<Image> ();

		for (int i = 1; i <= 4; i++) {
			Image score = transform.Find ("smallGameStartBg/imgScore/numbers/n" + i.ToString ()).gameObject.GetComponent<Image>();

			scoreNumbers.Add (score);
		}
	}

	private void OnEnable () {
		//开头的部分
		int section = Singleton<Params>.Instance.section;
		// The level is clamped to 0..99 because the title has at most two digit slots. One-digit
		// levels use the middle slot; level 12 shows '1' in NL and '2' in NR.
		if (section >= 100) {
			section = 99;
		}
		if (section < 0) {
			section = 0;
		}
		if (section < 10) {
			titleNL.gameObject.SetActive (false);
			titleNR.gameObject.SetActive (false);
			titleNM.gameObject.SetActive (true);
			titleNM.sprite = Singleton<ResourceManager>.Instance.gameLvNumSprites [section];
		} else {
			titleNL.gameObject.SetActive (true);
			titleNR.gameObject.SetActive (true);
			titleNM.gameObject.SetActive (false);
			titleNL.sprite = Singleton<ResourceManager>.Instance.gameLvNumSprites [section / 10];
			titleNR.sprite = Singleton<ResourceManager>.Instance.gameLvNumSprites [section % 10];
		}

		//分数部分的显示
		ChapterSectionConfig cfg = Singleton<ResourceManager> .Instance .GetChapterConfig (Singleton<Params>.Instance.chapter, Singleton<Params>.Instance.section);
		// Without a config, the score digits keep whatever the previous enable drew.
		if (cfg == null) {
			return;
		}
		List<int> digits = new List<int> ();
		// Digits are gathered least significant first and written in reverse. For 305 the list is
		// [5,0,3], shown as '3','0','5' in slots 1 to 3, and slot 4 is cleared.
		int baseScore = Mathf.Abs (cfg.starScore [2]);
		while (baseScore >= 10) {
			digits.Add (baseScore % 10);
			baseScore = baseScore / 10;
		}
		digits.Add (baseScore);

		int j = 0;
		for (int i = digits.Count - 1; i >= 0; i--) {
			Image num = scoreNumbers [j];
			num.sprite = Singleton<ResourceManager> .Instance.scoreNumSprites [digits [i]];
			num.color = Config.fillColor;

			j++;
		}

		if (j < 4) {
			for (int i = j; i < 4; i++) {
				Image num = scoreNumbers [i];
				num.sprite = null;
				num.color = Config.emptyColor;
			}
		}
	}
}
