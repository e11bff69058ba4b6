/*
 * Quits the application when the attached UI element is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ExitButton : MonoBehaviour, IPointerClickHandler {

	public void OnPointerClick (PointerEventData eventData) {
		Application.Quit ();
	}


}
