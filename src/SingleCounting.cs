/*
 * Countdown bar and number shown over a food piece. DoCounting picks sprites and colours for the
 * cooking or done phase and starts a coroutine that ticks once a second, updating the slider and
 * text. When the count reaches zero it calls the parent FoodHandler's OnStateDone. Pausing skips
 * the decrements without stopping the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SingleCounting : MonoBehaviour
{
    public Sprite kaoBG;
    public Sprite kaoTiao;
    public Sprite shuBG;
    public Sprite shuTiao;
    public static Color cookingColor = new Color(0f, 1f, 0f, 150/255.0f);
    public static Color doneColor = new Color(1f, 0f, 0f, 1f);

    private Slider countingSlider;
    private Image sliderBG;
    private Image sliderTiao;
    private Text countingText;
    private int totalSeconds = 0;
    private int nowSeconds = 0;
    private CookState state = CookState.RAW;
    private bool boCounting = false;
    private FoodHandler parentFood;
    private bool boPausing = false;

    void Awake()
    {
        countingSlider = this.gameObject.GetComponentInChildren<Slider>();
        sliderBG = transform.Find("Slider/Background").gameObject.GetComponent<Image>();
        sliderTiao = transform.Find("Slider/Fill Area/Fill").gameObject.GetComponent<Image>();
        countingText = this.gameObject.GetComponentInChildren<Text>();
        parentFood = this.gameObject.GetComponentInParent<FoodHandler>();

        // Counter-rotates against the parent food so the bar stays upright: a parent at z 270
        // gives this a z of -270.
        this.transform.localRotation = Quaternion.Euler(-parentFood.transform.localRotation.eulerAngles);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DoCounting(CookState state, int seconds)
    {
        // A call while a countdown runs is ignored. StartCoroutine runs CountDown up to its first
        // yield at once, so boCounting is already true when DoCounting returns.
        if (boCounting)
        {
            return;
        }
        this.state = state;
        this.totalSeconds = seconds;
        this.nowSeconds = seconds;
        if (state == CookState.COOKING)
        {
            sliderBG.sprite = kaoBG;
            sliderTiao.sprite = kaoTiao;
            countingText.color = cookingColor;
        }
        else if (state == CookState.DONE)
        {
            sliderBG.sprite = shuBG;
            sliderTiao.sprite = shuTiao;
            countingText.color = doneColor;
        }
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        this.RefreshState();
        this.boCounting = true;
        while (nowSeconds > 0)
        {
            // Pause is checked only after each full second of waiting, so a second paused at its
            // end is not counted.
            yield return new WaitForSeconds(1);
            if (boPausing)
            {
            }
            else
            {
                this.nowSeconds--;
                this.RefreshState();
            }
        }
        // Cleared before OnStateDone, so the callback can start the DONE countdown on this same
        // object.
        this.boCounting = false;
        parentFood.OnStateDone();
    }

    private void RefreshState()
    {
        // Fraction of time left: with 10 total seconds and 4 remaining the slider shows 0.4.
        countingSlider.value = (float)nowSeconds / totalSeconds;
        countingText.text = nowSeconds.ToString();
    }

    /// <summary>
    /// Toggles between paused and running.
    /// </summary>
    public void PauseCountDown()
    {
        PauseCountDown(!boPausing);
    }

    public void PauseCountDown(bool boPause)
    {
        // A request for the current state does nothing.
        if (boPause == boPausing)
        {
            return;
        }
        boPausing = boPause;
    }
}
