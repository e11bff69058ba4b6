/*
 * Drives the loading scene. When that scene is active and Params exists, the scene named in
 * Params.nextSceneName loads asynchronously with activation held back. Meanwhile Update eases the
 * slider toward the load progress and moves an animation marker along x, from startx to endx, in
 * step with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public Slider slider;
    public float loadSpeed = 2f;
    //要加载进度的目标值
    private float targetValue;
    //异步加载过程
    private AsyncOperation operation;

    public Transform animTransform;
    public float startx;
    public float endx;

    private void Start()
    {
        if (SceneManager.GetActiveScene().name == "Loading" && Params.Instance != null)
        {
            StartCoroutine(AsyncLoading());
        }
    }

    private void Update()
    {
        //计算要加载的进度的目标值
        if (operation == null)
        {
            return;
        }

        targetValue = operation.progress;
        {
            // Unity reports at most 0.9 while activation is held, so 0.9 is treated as complete.
            if (operation.progress >= 0.9f)
            {
                targetValue = 1f;
            }
        }
        //如果当前进度不等于目标值了，用插值算法过渡
        if (targetValue != slider.value)
        {
            slider.value = Mathf.Lerp(slider.value, targetValue, Time.deltaTime * loadSpeed);
            //当当前进度和目标值接近的时候，让其一致
            //（如果只用上面那句插值的话，会出现无限趋近于目标值，导致乘法运算变得很慢，所以需要适时的跳过插值，达到目标值）
            if(Mathf.Abs(slider.value - targetValue) < 0.01f){
                slider.value = targetValue; 
            }
            
        }
        // At slider value 0.5 with startx -300 and endx 300, the marker sits at x 0.
        animTransform.localPosition = new Vector3(startx + (endx - startx) * slider.value, 
            animTransform.localPosition.y, animTransform.localPosition.z);
        
        //进度达到100%并且显示达到100%的时候，跳转场景
        if ((int)(slider.value * 100) == 100)
        {
            operation.allowSceneActivation = true;//允许场景跳转
        }
    }

    IEnumerator AsyncLoading()
    {
        //AsyncOperation加载场景的过程中进行，进度从0-0.9f
        operation = SceneManager.LoadSceneAsync(Params.Instance.nextSceneName);//获取加载场景的过程
        operation.allowSceneActivation = false;//不允许跳转场景
        yield return operation;
    }
}
