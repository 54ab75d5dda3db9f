/*
 * Map speech bubble that shows a localized message and hides itself after fTime seconds.
 * SetMessage sets the text and restarts the timer, and Update counts time only while isShow is
 * set, then hides the text and the widget. OnDisable and SetMessage both stop any coroutine stored
 * in coShowSpeechBubble.
 */
using UnityEngine;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUISpeechBubble), PrefabPath = "MapUISpeechBubble", Order = 80)]
public class MapUISpeechBubble : MapUIBehaviour
{
    [Header("[MapUISpeechBubble]")]
    public float fTime = 5;

    private float time;

    private bool isShow;

    private Coroutine coShowSpeechBubble;

    public Text txtMsg;

    protected override void OnDisable()
    {
        base.OnDisable();

        if (null != coShowSpeechBubble)
        {
            StopCoroutine(coShowSpeechBubble);
            coShowSpeechBubble = null;
        }
    }

    private void Update()
    {
        if (isShow)
        {
            time += Time.deltaTime;

            // E.g. with fTime 5 the bubble hides on the first frame where the summed delta reaches
            // 5 s; calling SetMessage again before then resets time to 0 and extends the display.
            if (time >= fTime)
            {
                UIHelper.SetActive(txtMsg, false);
                isShow = false;
                time = 0;
                Hide();
            }
        }
    }

    public void SetMessage(string strMsg)
    {
        txtMsg.text = Localize.GetValue(strMsg);

        if (null != coShowSpeechBubble)
        {
            StopCoroutine(coShowSpeechBubble);
            coShowSpeechBubble = null;
        }

        UIHelper.SetActive(txtMsg, true);
        isShow = true;
        time = 0;
    }
}
