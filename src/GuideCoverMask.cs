/*
 * A full-screen guide overlay with up to four holes. Each added hole writes its parameters to the
 * material's _Hole1 to _Hole4 vectors in order, and ClearHoles zeroes all four. Raycasts on the
 * overlay are converted into the parent's local space and checked against each hole. If any hole
 * reports the point invalid, the overlay returns false and the click passes to the UI beneath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GuideCoverMask : MonoBehaviour, ICanvasRaycastFilter 
{
    public List<Hole> holes = new List<Hole>();
    private Material material;

    private void Awake() {
        material = gameObject.GetComponent<Image>().material;
    }

    public void AddHole(Hole hole) {
        if (holes.Count >= 4) {
            Debug.LogError("[Guide] hole num max!");
            return;
        }
        holes.Add(hole);

        // The count after adding gives a 1-based slot: the third hole writes _Hole3.
        string paramName = "_Hole" + holes.Count.ToString();
        material.SetVector(paramName, hole.HoleParams());
    }

    public void ClearHoles() {
        for (int i = 1; i <= 4; i++) {
            material.SetVector("_Hole" + i.ToString(), Vector4.zero);
        }
        holes.Clear();
    }

    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera) {
        RectTransform rt = transform.parent.GetComponent<RectTransform>();
        Vector2 locationPos;
        // The point is converted into the parent's space, so hole checks use the parent's local
        // coordinates.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screenPos, eventCamera, out locationPos);
        
        foreach (Hole hole in holes) {
            if (!hole.IsRaycastLocationValid(locationPos)) {
                return false;
            }
        }
        return true;
    }
}
