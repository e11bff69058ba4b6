/*
 * One level tile in the grid. ChapterChoose instantiates it and calls SetSection, which shows
 * either a lock or the level number in one or two digit images, plus three stars from the best
 * record. Clicking an unlocked tile stores the level in Params and opens GoCanvas. Clicking a
 * locked one shows a message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SectionButton : MonoBehaviour, IPointerClickHandler {

	private Image middleNum;
	private Image leftNum;
	private Image rightNum;
	private Image lockImage;

	private List<Image> stars = new List<Image> ();

	private ChapterChoose chooser;

	/// <summary>
	/// Stays 0 until SetSection runs, so clicks before then do nothing.
	/// </summary>
	private int section = 0;

	void Awake () {
		// Needs a ChapterChoose above it; the tile is instantiated under the grid content.
		chooser = gameObject.GetComponentInParent<ChapterChoose> ();
		middleNum = transform.Find ("imgGameLevel").gameObject.GetComponent<Image> ();
		middleNum.preserveAspect = true;
		leftNum = transform.Find ("imgGameLevelL").gameObject.GetComponent<Image> ();
		leftNum.preserveAspect = true;
		rightNum = transform.Find ("imgGameLevelR").gameObject.GetComponent<Image> ();
		rightNum.preserveAspect = true;

		for (int i = 1; i <= 3; i++) {
			Image star = transform.Find ("imgGameLevelStar" + i.ToString ()).gameObject.GetComponent<Image> ();
			stars.Add (star);
		}

		lockImage = transform.Find ("lock").gameObject.GetComponent<Image> ();
	}

	public void OnPointerClick (PointerEventData eventData) {
		if (section > 0) {
			if (SectionUnlock ()) {
				Singleton<SoundManager> .Instance .PlaySound (SoundEnum.CLICK_BUTTON);
				Singleton<Params>.Instance.ChangeSection (section);
				CommonTools.FindInScene ("GoCanvas").SetActive (true);
			} else {
				Singleton<MessageManager>.Instance.ShowMessage ("关卡未解锁!");
			}
		}
	}

	public void SetSection (int section) {
		this.section = section;
		if (! SectionUnlock ()) {
			middleNum.gameObject.SetActive (false);
			leftNum.gameObject.SetActive (false);
			rightNum.gameObject.SetActive (false);
			lockImage.gameObject.SetActive (true);

			foreach (Image starImage in stars) {
				starImage.gameObject.SetActive (false);
			}
		} else {
			lockImage.gameObject.SetActive (false);

			foreach (Image starImage in stars) {
				starImage.gameObject.SetActive (true);
			}

			// Two-digit levels split into tens and ones; level 12 shows '1' on the left and '2' on
			// the right.
			if (section < 10) {
				middleNum.gameObject.SetActive (true);
				middleNum.sprite = chooser.GetNumSprite (section);
				leftNum.gameObject.SetActive (false);
				rightNum.gameObject.SetActive (false);
			} else {
				int left = section / 10;
				int right = section % 10;
				leftNum.gameObject.SetActive (true);
				rightNum.gameObject.SetActive (true);
				leftNum.sprite = chooser.GetNumSprite (left);
				rightNum.sprite = chooser.GetNumSprite (right);
				middleNum.gameObject.SetActive (false);
			}

			// The first starCount stars are full; a record of 2 gives full, full, empty.
			int starCount =  Singleton<RecordManager> .Instance.GetHistoryStar (Singleton<Params>.Instance.chapter, section);
			for (int i = 1; i <= 3; i++) {
				Image star = stars [i - 1];
				if (i <= starCount) {
					star.sprite = chooser.fullStar;
				} else {
					star.sprite = chooser.emptyStar;
				}
			}
		}
	}

	/// <summary>
	/// A level is unlocked if it has stars itself or if the previous level does. Level 1 of a
	/// chapter follows the last level of the previous chapter, and chapter 1 level 1 is always
	/// open. Chapter 2 level 1 opens once chapter 1's last level has at least one star. The chapter
	/// comes from Params at call time.
	/// </summary>
	private bool SectionUnlock () {
		if (Singleton<RecordManager> .Instance .GetHistoryStar (Singleton<Params>.Instance.chapter, section) > 0) {
			return true;
		} else {
			if (section == 1) {
				if (Singleton<Params>.Instance.chapter > 1) {
					int lastChapter = Singleton<Params> .Instance .chapter - 1;
					int lastSection = Singleton<ResourceManager> .Instance .GetChapterMaxSection (lastChapter);
					int star = Singleton<RecordManager>.Instance.GetHistoryStar (lastChapter, lastSection);
					if (star <= 0) {
						return false;
					}
				}
			} else {
				int star = Singleton<RecordManager>.Instance.GetHistoryStar (Singleton<Params>.Instance.chapter, section - 1);
				if (star <= 0) {
					return false;
				}
			}
		}
		return true;
	}
}
