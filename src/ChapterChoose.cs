/*
 * Drives the chapter and level picker. Start finds three chapter tabs and the scrolling level grid
 * under this object, opens the page holding the chapter stored in Params (1 when none is
 * stored), then calls OnChangeChapter. Tabs show three chapters per page. ChangeChapterPage clamps
 * the page, relabels the tabs and makes the page's first chapter current. OnChangeChapter swaps
 * the background, highlights the current tab and rebuilds the level grid. Child buttons call back
 * in: page arrows register here, and level tiles read the star and digit sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChapterChoose : MonoBehaviour {

	private Image backImage;

	public List<Sprite> chapterBacks;
	public Sprite emptyStar;
	public Sprite fullStar;
	public Sprite chooseButton;
	public Sprite emptyButton;

	/// <summary>
	/// Pages count from 1; 0 means no page is drawn yet, so the first ChangeChapterPage call
	/// normally moves off it and draws the tabs.
	/// </summary>
	private int chapterPage = 0;
	/// <summary>
	/// Filled in Start from btn1 to btn3 in order, so index i-1 is the i-th chapter slot of the
	/// current page.
	/// </summary>
	private List<ChapterButton> chapterObjs = new List<ChapterButton>();

	/// <summary>
	/// These stay null until a ChapterChangeButton is enabled; page updates skip a null arrow.
	/// </summary>
	private ChapterChangeButton leftChpBtn = null;
	private ChapterChangeButton rightChpBtn = null;

	//章节选择滚动页相关
	private ScrollContent scrollContent;
	private RectTransform scrollContentRect;
	private BoxCollider2D scrollContentCollider;
	public GameObject sectionButtonPrefab;


	// Use this for initialization
	void Start () {
		backImage = transform.Find ("imgBg").gameObject.GetComponent<Image> ();
		for (int i = 1; i <= 3; i++) {
			GameObject chpObj = transform.Find ("imgGameLevelbg0/btnTitleCho/btn" + i.ToString()).gameObject;
			chapterObjs.Add (chpObj.GetComponent<ChapterButton> ());
		}
			
		scrollContentRect = transform.Find ("imgGameLevelbg0/Levels/Viewport/Content") as RectTransform;
		scrollContent = scrollContentRect.gameObject.GetComponent<ScrollContent> ();
		scrollContentCollider = scrollContentRect.gameObject.GetComponent<BoxCollider2D> ();

		// A stored chapter of 0 means none has been chosen yet.
		if (Singleton<Params>.Instance.chapter == 0) {
			ChangeChapterPage (1);
			OnChangeChapter ();
		} else {
			// Paging makes the page's first chapter current, so the stored one is put back.
			int chapter = Singleton<Params>.Instance.chapter;
			ChangeChapterPage ((chapter + 2) / 3);
			Singleton<Params>.Instance.ChangeChapter (chapter);
			OnChangeChapter ();
		}
	}

	//调用该方法需要确保本界面已被实例化，需要在start方法后再调用
	public void OnChangeChapter () {
		// The background changes only for chapters 1 to chapterBacks.Count; chapter 2 uses
		// chapterBacks[1]. Any other value keeps the old background.
		int chapter = Singleton<Params>.Instance.chapter;
		if (chapter <= chapterBacks.Count && chapter > 0) {
			backImage.sprite = chapterBacks [chapter - 1];
		}

		// The current tab gets chooseButton. Every other tab is shown only if ResourceManager
		// reports at least one level for its chapter.
		foreach (ChapterButton chpButton in chapterObjs) {
			if (chpButton.chapter == chapter) {
				chpButton.gameObject.SetActive (true);
				chpButton.gameObject.GetComponent<Image> ().sprite = chooseButton;

			} else {
				if (Singleton<ResourceManager>.Instance.GetChapterMaxSection(chpButton.chapter) > 0) {
					chpButton.gameObject.SetActive (true);
					chpButton.gameObject.GetComponent<Image> ().sprite = emptyButton;
				} else {
					chpButton.gameObject.SetActive(false);
				}
			}
		}

		// The level grid is rebuilt on every call, even when the chapter has not changed.
		DrawSectionButtons ();
	}

	/// <summary>
	/// Adds inc to the current page and clamps the result to 1..ceil(maxChapter/3). With 7 chapters
	/// maxPage is 3, so page 3 plus 1 stays 3 and returns without redrawing. With 0 chapters the
	/// clamp ends at 0.
	/// </summary>
	public void ChangeChapterPage(int inc) {
		int target = chapterPage + inc;
		if (target < 1) {
			target = 1;
		}
		int maxChapter = Singleton<ResourceManager>.Instance.GetMaxChapter ();
		int maxPage = Mathf.CeilToInt (maxChapter / 3f);
		if(target > maxPage) {
			target = maxPage;
		}
		if (target == chapterPage) {
			return;
		}
		chapterPage = target;
		OnChangeChapterPage ();
	}

	private void OnChangeChapterPage () {
		int maxChapter = Singleton<ResourceManager>.Instance.GetMaxChapter ();
		for(int i = 1; i <= 3; i++) {
			// Page p covers chapters 3p-2 to 3p; page 2 holds chapters 4, 5 and 6.
			int chapter = (chapterPage - 1) * 3 + i;
			ChapterButton chpButton = chapterObjs [i - 1];
			if (chapter <= maxChapter) {
				chpButton.gameObject.SetActive (true);
				chpButton.SetChapter (chapter);

				// Paging always makes the page's first chapter current in Params and highlights
				// its tab.
				if (i == 1) {
					Singleton<Params>.Instance.ChangeChapter (chapter);
					chpButton.gameObject.GetComponent<Image> ().sprite = chooseButton;
				} else {
					chpButton.gameObject.GetComponent<Image> ().sprite = emptyButton;
				}
			} else {
				chpButton.gameObject.SetActive (false);
			}
		}

		if(leftChpBtn != null) {
			if(chapterPage == 1) {
				leftChpBtn.gameObject.SetActive (false);
			} else {
				leftChpBtn.gameObject.SetActive (true);
			}
		}

		if(rightChpBtn != null) {
			// The right arrow hides once this page reaches the last chapter; page 3 with 7
			// chapters gives 9 >= 7.
			if(chapterPage * 3 >= maxChapter) {
				rightChpBtn.gameObject.SetActive (false);
			} else {
				rightChpBtn.gameObject.SetActive (true);
			}
		}
	}

	//用于选关界面按钮显示数字
	public Sprite GetNumSprite(int num) {
		// num indexes lvNumSprites directly, so SectionButton passes single digits.
		return Singleton<ResourceManager> .Instance.lvNumSprites [num];
	}


	//注册两个按钮，作用是调用ChangeChapterPage方法，改变页数
	public void RegistChapterChangeButton (ChapterChangeButton button) {
		// A negative inc registers as the left arrow, and zero or positive as the right one. Only
		// the first of each kind is kept.
		if (button.inc < 0) {
			if (leftChpBtn == null) {
				leftChpBtn = button;
			}
		} else {
			if (rightChpBtn == null) {
				rightChpBtn = button;
			}
		}
	}

	//用于注册关卡翻页按钮方法
	public void RegistSectionChangeButton (SectionChangeButton button) {
		
	}

	/**
	 * 绘制滚动界面中的关卡按钮
	 */
	private void DrawSectionButtons () {
		// Four tiles per row, so rows = ceil(levels/4) and height = rows*131+26; 10 levels give 3
		// rows and a height of 419.
		CommonTools.ClearChildren (scrollContent.gameObject);
		int maxSection = Singleton<ResourceManager>.Instance.GetChapterMaxSection (Singleton<Params>.Instance.chapter);
		int lineCount = (maxSection + 3) / 4;
		scrollContentRect.sizeDelta = new Vector2 (scrollContentRect.sizeDelta.x, lineCount * 131 + 26);
		for (int i = 1; i <= maxSection; i++) {
			// Level 6 lands in column 2, row 2. Each tile is centered in its cell, and y grows
			// more negative row by row.
			int col = (i - 1) % 4 + 1;
			int line = (i + 3) / 4;
			GameObject sectionButton = GameObject.Instantiate(sectionButtonPrefab, scrollContentRect);
			float localX = col * (Config.section_button_x + Config.section_space_x) - Config.section_button_x / 2f;
			float localY = -line * (Config.section_button_y + Config.section_space_y) + Config.section_button_y / 2f;
			sectionButton.GetComponent<Transform> ().localPosition = new Vector3 (localX, localY, 0);
			sectionButton.GetComponent<SectionButton> ().SetSection (i);
		}
		// ScrollContent uses max_line to bound its row snapping.
		scrollContent.max_line = lineCount;
		// The collider offset and size both come from the new sizeDelta, so the box matches the
		// resized content; the offset goes down, as the tiles lie at negative y.
		scrollContentCollider.offset = new Vector2 (scrollContentRect.sizeDelta.x / 2, -scrollContentRect.sizeDelta.y / 2);
		//将滚动页重新设置到最上方
		scrollContentRect.localPosition = new Vector3 (scrollContentRect.localPosition.x, 0, 0);

		scrollContentCollider.size = scrollContentRect.sizeDelta;
	}
}
