/*
 * Switches a plate between a normal and a golden look. Golden shows the "mask" child and uses
 * ResourceManager's golden sprite; otherwise the child is hidden and the normal sprite used. Start
 * caches both references, so SetGolden must come after it.
 */
using UnityEngine;

public class PlateController : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private GameObject mask;

    void Start()
    {
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        mask = transform.Find("mask").gameObject;
    }

    public void SetGolden(bool boGold)
    {
        if (boGold)
        {
            mask.SetActive(true);
            spriteRenderer.sprite = Singleton<ResourceManager>.Instance.goldenPlate;
        }
        else
        {
            mask.SetActive(false);
            spriteRenderer.sprite = Singleton<ResourceManager>.Instance.normalPlate;
        }
    }
}
