/*
 * A title start button. While the pointer is away it pulses its scale between 1 and targetScale at
 * speed per second. While hovered it holds at targetScale. On click it hides its whole root
 * hierarchy and shows chooseObj.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StartButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {

	public GameObject chooseObj;
	public float targetScale;

	public float speed;

	private bool mouseover = false;
	private float side = 1;
	private float currentScale = 1;

	private void Update () {
		if (mouseover) {
			currentScale = targetScale;
			transform.localScale = new Vector3 (currentScale, currentScale, 1);

			// Leaving hover with side at -1 makes the pulse shrink back to 1 before growing again.
			side = -1;

		} else {
			currentScale += side * speed * Time.deltaTime;
			// With targetScale 1.2 and speed 0.4, one rise from 1 takes 0.5 seconds.
			if (side > 0 && currentScale >= targetScale) {
				currentScale = targetScale;
				side = -1;
			} else if (side < 0 && currentScale <= 1) {
				currentScale = 1;
				side = 1;
			}
			transform.localScale = new Vector3 (currentScale, currentScale, 1);
		}
	}

	public void OnPointerClick (PointerEventData eventData) {
		Singleton<SoundManager> .Instance .PlaySound (SoundEnum.CLICK_BUTTON);
		transform.root.gameObject.SetActive (false);
		chooseObj.SetActive (true);
	}

	public void OnPointerEnter (PointerEventData eventData) {
		mouseover = true;
	}

	public void OnPointerExit (PointerEventData eventData) {
		mouseover = false;
	}
}
