/*
 * Forwards drags on the level grid to the parent ScrollRect. When a drag ends, it snaps the
 * content to a row boundary by moving it in Update. The drag direction comes from frame-to-frame y
 * changes, and max_line is set by ChapterChoose when it draws the grid.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollContent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	private ScrollRect scrollRect;

	/// <summary>
	/// The number of rows in the grid.
	/// </summary>
	public int max_line = 0;

	private float last_y = 0;

	private bool boUp = false;

	void Start() {
		scrollRect = transform.GetComponentInParent<ScrollRect> ();
	}

	private bool boMove = false;

	private Vector3 final_pos;


	void Update() {
		if (boMove == true) {
			// Moves toward the snap target at 200 units per second. Starting a new drag cancels
			// the snap.
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, final_pos, 200 * Time.deltaTime);
			if (Vector3.Distance (transform.localPosition, final_pos) < 0.01) {
				transform.localPosition = final_pos;
				boMove = false;
			}
		}
	}

	public void OnBeginDrag (PointerEventData eventData)  {
		boMove = false;
		last_y = transform.localPosition.y;

		scrollRect.OnBeginDrag (eventData);
	}

	public void OnDrag (PointerEventData eventData) {
		float cur_y = transform.localPosition.y;
		if( cur_y < last_y) {
			boUp = false;
		}
		else if (cur_y > last_y) {
			boUp = true;
		}

		last_y = cur_y;
		scrollRect.OnDrag (eventData);
	}

	public void OnEndDrag (PointerEventData eventData) {
		scrollRect.OnEndDrag (eventData);
		float cur_y = transform.localPosition.y;
		if( cur_y < last_y) {
			boUp = false;
		}
		else if (cur_y > last_y) {
			boUp = true;
		}
		// Upward drags round up to the next row and downward drags round down; y at 1.4 row
		// pitches gives row 2 going up and row 1 going down.
		int line;
		if (boUp) {
			line = Mathf.CeilToInt (cur_y / (Config.section_button_y + Config.section_space_y));
		} else {
			line = Mathf.FloorToInt (cur_y / (Config.section_button_y + Config.section_space_y));
		}
		// No snap when the row is below 0 or past max_line-4; the ScrollRect's own position then
		// stands.
		if (line < 0 || line > max_line - 4) {
			return;
		}

		final_pos = new Vector3 (0 , line * (Config.section_button_y + Config.section_space_y), 0);
		boMove = true;
	}
}
