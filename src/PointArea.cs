/*
 * A floating score popup. SetPoints writes the base, combo and gold texts, places it at startPos
 * and starts it rising toward targetPos at speed units per second. Once it arrives it fades out
 * and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointArea : MonoBehaviour {

	private Text baseText;
	private Text comboText;
	private Text goldText;

	//0为不活动，1为飘动中，2为消失中
	private byte state = 0;

	public Vector3 startPos = new Vector3 (85, -55, 0);
	public Vector3 targetPos = new Vector3 (85, 0, 0);

	/// <summary>
	/// Sets the fade length: each frame removes deltaTime/staySeconds of alpha, so 0.5 fades from 1
	/// to 0 in half a second.
	/// </summary>
	public float staySeconds = 0.5f;

	public float speed = 10;

	private void Awake () {
		baseText = transform.Find ("PointBase").gameObject.GetComponent<Text> ();
		comboText = transform.Find ("PointCombo").gameObject.GetComponent<Text> ();
		goldText = transform.Find ("PointGold").gameObject.GetComponent<Text> ();
	}

	private void Update () {
		if (state == 1) { // float
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, targetPos, speed * Time.deltaTime);
			if (Vector3.Distance (transform.localPosition, targetPos) <= 0.05f) {
				transform.localPosition = targetPos;
				state = 2;
			}
		} else if (state == 2) { // fade
			// Alpha is read from baseText only and applied to all three texts.
			float curAlpha = Mathf.Max (baseText.color.a - Time.deltaTime / staySeconds, 0f);
			baseText.color = new Color (baseText.color.r, baseText.color.g, baseText.color.b, curAlpha);
			comboText.color = new Color (comboText.color.r, comboText.color.g, comboText.color.b, curAlpha);
			goldText.color = new Color (goldText.color.r, goldText.color.g, goldText.color.b, curAlpha);
			if (curAlpha == 0) {
				//完成
				Destroy(this.gameObject);
			}
		}
	}

	public void SetPoints (int basePoint, int comboPoint, int goldPoint) {
		baseText.text = "+ " + basePoint;
		// A zero or negative combo or gold value leaves that text empty; the base text is always
		// written.
		if (comboPoint > 0) {
			comboText.text = "+ " + comboPoint;
		} else {
			comboText.text = "";
		}
		if (goldPoint > 0) {
			goldText.text = "+ " + goldPoint;
		} else {
			goldText.text = "";
		}
		transform.localPosition = startPos;
		state = 1;
	}
}
