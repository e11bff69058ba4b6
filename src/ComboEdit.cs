/*
 * Shows the current combo count as one or two digit sprites and pops the display in from double
 * size. OnAddCombo activates the object, sets the scale to 2 and picks the digit sprites, then
 * Update shrinks it back to 1, and ClearCombo hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboEdit : MonoBehaviour
{
    private float scale = 1f;
    private float speed = 5f;
    private Image N1;
    private Image N2;

    void Awake()
    {
        // Hidden until the first OnAddCombo, so Update does not run before then.
        gameObject.SetActive(false);
        N1 = transform.Find("N1").gameObject.GetComponent<Image>();
        N2 = transform.Find("N2").gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if(scale>1)
        {
            // At speed 5 the pop from 2 back to 1 takes about 0.2 seconds.
            scale -= Time.deltaTime * speed;

            if(scale<1)
            {
                scale = 1;
            }

            transform.localScale = new Vector3(scale, scale,1);
        }
    }

    public void OnAddCombo(int combo)
    {
        if(combo>0)
        {
            gameObject.SetActive(true);

            scale = 2f;
            gameObject.transform.localScale = new Vector3(scale, scale, 1);

            if(combo>=100)
            {
                // Capped so at most two digits are drawn, e.g. 123 shows as 99.
                combo = 99;
            }

            // The tens digit goes to N1 and the ones digit to N2, e.g. 27 uses sprites 2 and 7.
            // Below 10 only N1 is shown.
            if (combo >= 10)
            {
                N1.gameObject.SetActive(true);
                N1.sprite = Singleton<ResourceManager>.Instance.comboNumSprites[combo / 10];
                N2.gameObject.SetActive(true);
                N2.sprite = Singleton<ResourceManager>.Instance.comboNumSprites[combo % 10];
            }
            else
            {
                N1.gameObject.SetActive(true);
                N1.sprite = Singleton<ResourceManager>.Instance.comboNumSprites[combo];
                N2.gameObject.SetActive(false);
            }
        }
    }

    public void ClearCombo()
    {
        gameObject.SetActive(false);
    }


}
