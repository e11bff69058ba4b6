/*
 * Makes this Image ignore clicks on pixels whose alpha is below Config.alphaThreshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaHit : MonoBehaviour
{
    private void Start()
    {
        var image = gameObject.GetComponent<Image>();
        image.alphaHitTestMinimumThreshold = Config.alphaThreshold;
    }
}
