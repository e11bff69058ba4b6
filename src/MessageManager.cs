/*
 * Shows a short toast. ShowMessage sets the text, resets to originPos and makes it visible; Update
 * then slides it to targetPos, holds it for staymillis and hides the back and text. State 0 is
 * idle, 1 is moving and 2 is holding. Start must have found the Text and Back children before
 * ShowMessage is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : Singleton<MessageManager>
{
    private Text messageText;
    private GameObject back;

    public Vector3 originPos = new Vector3(0, -20, 0);
    public Vector3 targetPos = new Vector3(0, 5, 0);
    public float speed = 100;
    public int staymillis = 500;
    private byte state = 0;
    private long reachtime = 0;

    void Start()
    {
        messageText = transform.Find("Text").gameObject.GetComponent<Text>();
        back = transform.Find("Back").gameObject;
        CommonTools.DontDestroyToRoot(gameObject);
    }
    
    void Update()
    {
        if (state == 1)
        {
            // With the defaults the distance is 25 units at 100 per second, about 0.25 s, before
            // the 500 ms hold.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, 
                targetPos, speed * Time.deltaTime);
            if (Vector3.Distance(transform.localPosition, targetPos) <= 0.5)
            {
                transform.localPosition = targetPos;
                state = 2;
                reachtime = CommonTools.GetCurrentTimeStampMilli();
            }
        }
        else if (state == 2)
        {
            long current = CommonTools.GetCurrentTimeStampMilli();
            if (current - reachtime >= staymillis)
            {
                state = 0;
                back.SetActive(false);
                messageText.gameObject.SetActive(false);
            }
        }
    }

    public void ShowMessage(string message)
    {
        messageText.text = message;
        // Calling again mid-show restarts from originPos.
        state = 1;
        transform.localPosition = originPos;
        back.SetActive(true);
        messageText.gameObject.SetActive(true);
    }
}
