/*
 * Holds the running score and star count for a level and draws them. The score shows as up to four
 * digit images, and three bars each fill between one star threshold and the next. Init must run
 * first to collect the UI references, and SetScoreStars supplies the thresholds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScoreControl : MonoBehaviour, GameInitializer {

	public int score { get; private set; } = 0;
	/// <summary>
	/// Recomputed only in RefreshScore, and only while exactly three thresholds are set.
	/// </summary>
	public int star { get; private set; } = 0;

	private List<int> scoreStar = new List<int> ();

	private List<Slider> sliders = new List<Slider> ();
	private List<GameObject> fullStars = new List<GameObject> ();
	private List<GameObject> emptyStars = new List<GameObject> ();

	//分数显示
	private List<Image> scoreImages = new List<Image>();

	public void AddScore (int score_inc) {
		score += score_inc;
		// The score never goes below 0.
		if (score < 0) {
			score = 0;
		}
		RefreshScore ();
	}

	public void ResetScore () {
		score = 0;
		RefreshScore ();
	}

	public void SetScoreStars (int[] stars ) {
		// Appends to any thresholds already stored; the bars update only while the total is
		// exactly three.
		foreach (int i in stars) {
			scoreStar.Add (i);
		}
	}

	//根据得分刷新显示
	private void RefreshScore () {
		//显示分数
		List<int> digits = new List<int> ();
		int baseScore = Mathf.Abs (score);
		while (baseScore >= 10) {
			digits.Add (baseScore % 10);
			baseScore = baseScore / 10;
		}
		digits.Add (baseScore);

		int j = 0;
		for (int i = digits.Count - 1; i >= 0; i--) {
			Image num = scoreImages [j];
			num.sprite = Singleton<ResourceManager> .Instance.gameLvNumSprites [digits [i]];
			num.color = Config.fillColor;

			j++;
		}

		if (j < 4) {
			for (int i = j; i < 4; i++) {
				Image num = scoreImages [i];
				num.sprite = null;
				num.color = Config.emptyColor;
			}
		}

		//显示进度
		if (scoreStar.Count == 3) {
			star = 0;
			for (int i = 1; i <= 3; i++) {
				Slider proc = sliders [i - 1];
				int iNeedScore = scoreStar [i - 1];

				// With thresholds 100, 200, 300 and a score of 150: bar 1 is full and star is 1,
				// bar 2 shows (150-100)/(200-100) = 0.5, and bar 3 is 0 because 150 <= 200.
				if (score >= iNeedScore) { //满值
					proc.value = 1;
					fullStars [i - 1].SetActive (true);
					emptyStars [i - 1].SetActive (false);
					star = i;
					continue;
				} else {
					if (i >= 2 && score <= scoreStar [i - 2]) {//0值
						proc.value = 0;
					} else {
						int fromScore = i >= 2 ? scoreStar [i - 2] : 0;
						int toScore = scoreStar [i - 1];
						proc.value = (float)(score - fromScore) / (toScore - fromScore);
					}

					fullStars [i - 1].SetActive (false);
					emptyStars [i - 1].SetActive (true);
				}
			}
		}
	}

	public void Init () {

		for (int i = 1; i <= 3; i++) {
			// Slots are gathered in order 1 to 3, so list index i-1 is star i for the bars and
			// both star images.
			Slider proc = transform.Find ("imgExpLine/Slider" + i.ToString())
				.gameObject.GetComponent<Slider>();
			GameObject empty = transform.Find ("imgExpLine/imgStar" + i.ToString () + "/imgStarEmpty1").gameObject;
			GameObject full = transform.Find ("imgExpLine/imgStar" + i.ToString () + "/imgStarFull1").gameObject;

			sliders.Add (proc);
			emptyStars.Add (empty);
			fullStars.Add (full);
		}

		for (int i = 1; i <= 4; i++) {
			Image score = transform.Find ("imgScore/numScore/Num" + i.ToString ())
				.gameObject.GetComponent<Image> ();

			scoreImages.Add (score);
		}
	}
}
