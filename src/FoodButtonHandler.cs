/*
 * A menu button that spawns a food piece at the pointer when pressed and asks the current map to
 * place it when released. A stored rotation, turned 90° clockwise by each RotateOnce call, is
 * applied to every piece it spawns. InitConfig caches the prefab's FoodHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FoodButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject foodPrefab;
    private FoodHandler foodHandler;
    
    public Sprite smallSprite;
    
    private Quaternion rotation = Quaternion.identity;

    public void InitConfig()
    {
        foodHandler = foodPrefab.GetComponent<FoodHandler>();
    }

    public void RotateOnce() {
        // The rotations accumulate: four calls bring the rotation back to identity, up to float
        // error.
        rotation = rotation * Quaternion.Euler(0, 0, -90);
    }

    public void OnPointerDown(PointerEventData eventData) 
    {
        // Presses are ignored while the rookie guide waits for food to finish cooking.
        if (GuideManager.Instance.rookie_waitdone) {
            return;
        }

        // A piece is only spawned while a game is running and no other piece is being dragged.
        if (!GridManager.Instance.currentMap.CanGenerateTempFood())
            return;
        else
        {
            Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CLICK_BUTTON);

            RectTransform playCanvasRT = GridManager.Instance.playCanvas.gameObject.GetComponent<RectTransform>();
            GameObject food = Object.Instantiate(this.foodPrefab, playCanvasRT);
            if (food != null)
            {
                food.transform.localPosition = CommonTools.GetMousePositionInCanvas(playCanvasRT);
                food.transform.localRotation = rotation;
                // From here the map moves the piece with the pointer each frame and previews where
                // it would land.
                GridManager.Instance.currentMap.AddTempFood(food);
            }
        }
    }

    /// <summary>
    /// The release is always forwarded. PutDownTempFood returns at once when no piece is held, so a
    /// press that spawned nothing has no effect here.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (GridManager.Instance.currentMap != null)
        {
            GridManager.Instance.currentMap.PutDownTempFood();
        }
    }
}
