/*
 * Floating toast text placed at a world point or a screen point, faded and moved by uTools tweens
 * and deactivated when the position tween finishes. Each SetData method sets the text, flags and
 * uiCamera, activates the object and starts a clamp coroutine. That coroutine waits for the end of
 * the frame, pushes the toast inward so its text fits the canvas width, and records the resulting
 * screen point and the map camera position. While bMapHold is set, Update then offsets the toast
 * each frame by how far the map camera has moved since that record, scaled to UI units, so the
 * toast appears pinned to the map.
 */
using System.Collections;

using UnityEngine;

using uTools;

using UnityEngine.UI;
using UnityEngine.Events;

public class ToastUIMessage : MonoBehaviour
{
    /// <summary>
    /// When true the toast follows the map camera in Update; when false it stays where it was
    /// placed.
    /// </summary>
    private bool bMapHold = true;

    private Vector3 holdScreenPosition;
    private Vector3 MapCameraPos;

    /// <summary>
    /// Null until a SetData call, and Update does nothing before then.
    /// </summary>
    private Camera uiCamera;

    /// <summary>
    /// Selects the canvas whose planeDistance sets the toast depth: the UI canvas when true, the
    /// NONE canvas otherwise.
    /// </summary>
    private bool bUnderUI = false;

    public RectTransform rectTransform;

    public uTweenAlpha tweenAlpha;
    public uTweenPosition tweenPosition;

    public Text txtMessage;

    private void Awake()
    {
        tweenPosition.AddFinishedEvent(OnFinishedEvent);
        // Disabled here so the tween runs only when a SetData call enables it.
        tweenPosition.enabled = false;
    }

    private void Update()
    {
        if (null == uiCamera)
        {
            return;
        }

        if (bMapHold)
        {
            // Ratio of the UI camera's view width to the map camera's, both orthographic; e.g.
            // widths of 20 and 40 give 0.5, so a 4-unit map pan moves the toast 2 units the
            // opposite way.
            float ratio = (uiCamera.aspect * 2 * uiCamera.orthographicSize) / (MapManager.Instance.baseCamera.aspect * 2 * MapManager.Instance.baseCamera.orthographicSize);

            Vector3 position = uiCamera.ScreenToWorldPoint(holdScreenPosition) - ((MapManager.Instance.baseCamera.transform.position - MapCameraPos) * ratio);
            position.z = UIManager.Instance.GetCanvas(bUnderUI ? EUICanvasType.UI : EUICanvasType.NONE).planeDistance;
            rectTransform.position = position;
        }
    }

    private IEnumerator ClampFromScreenPosition()
    {
        // Waits until the end of the frame before reading the text's sizeDelta.
        yield return new WaitForEndOfFrame();
        Vector3 position = uiCamera.ScreenToWorldPoint(holdScreenPosition);
        // Depth here comes from the BACK canvas, unlike Update, which uses the UI or NONE canvas.
        position.z = UIManager.Instance.GetCanvas(EUICanvasType.BACK).planeDistance;
        rectTransform.position = position;
        Canvas canvas = UIManager.Instance.GetCanvas(bUnderUI ? EUICanvasType.UI : EUICanvasType.NONE);
        RectTransform rtCanvas = (RectTransform)canvas.transform;
        float fHalfScreenWidth = rtCanvas.sizeDelta.x * 0.5f;
        float fOver = 0.0f;
        // Checks only the side the anchor is on: e.g. with half canvas width 540, x 500 and text
        // width 200, the overflow is 500+100-540 = 60, so x becomes 440; on the left the overflow
        // is negative and moves the toast right.
        if (rectTransform.anchoredPosition.x > 0.0f)
        {
            if (rectTransform.anchoredPosition.x + txtMessage.rectTransform.sizeDelta.x * 0.5f > fHalfScreenWidth)
            {
                fOver = (rectTransform.anchoredPosition.x + txtMessage.rectTransform.sizeDelta.x * 0.5f) - fHalfScreenWidth;
            }
        }
        else
        {
            if (rectTransform.anchoredPosition.x - txtMessage.rectTransform.sizeDelta.x * 0.5f < -fHalfScreenWidth)
            {
                fOver = rectTransform.anchoredPosition.x - txtMessage.rectTransform.sizeDelta.x * 0.5f + fHalfScreenWidth;
            }
        }
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x - fOver, rectTransform.anchoredPosition.y);

        // The clamped position becomes the new hold point and the map camera position is sampled
        // now, so later map movement is measured from this moment.
        holdScreenPosition = uiCamera.WorldToScreenPoint(rectTransform.position);
        MapCameraPos = MapManager.Instance.baseCamera.transform.position;
    }

    /// <summary>
    /// Same edge clamp as ClampFromScreenPosition, but it keeps the world position set by the caller
    /// instead of deriving it from a screen point.
    /// </summary>
    private IEnumerator ClampFromWorldPosition()
    {
        yield return new WaitForEndOfFrame();
        Canvas canvas = UIManager.Instance.GetCanvas(bUnderUI ? EUICanvasType.UI : EUICanvasType.NONE);
        RectTransform rtCanvas = (RectTransform)canvas.transform;
        float fHalfScreenWidth = rtCanvas.sizeDelta.x * 0.5f;
        float fOver = 0.0f;
        if (rectTransform.anchoredPosition.x > 0.0f)
        {
            if (rectTransform.anchoredPosition.x + txtMessage.rectTransform.sizeDelta.x * 0.5f > fHalfScreenWidth)
            {
                fOver = (rectTransform.anchoredPosition.x + txtMessage.rectTransform.sizeDelta.x * 0.5f) - fHalfScreenWidth;
            }
        }
        else
        {
            if (rectTransform.anchoredPosition.x - txtMessage.rectTransform.sizeDelta.x * 0.5f < -fHalfScreenWidth)
            {
                fOver = rectTransform.anchoredPosition.x - txtMessage.rectTransform.sizeDelta.x * 0.5f + fHalfScreenWidth;
            }
        }
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x - fOver, rectTransform.anchoredPosition.y);

        holdScreenPosition = uiCamera.WorldToScreenPoint(rectTransform.position);
        MapCameraPos = MapManager.Instance.baseCamera.transform.position;
    }

    public void OnFinishedEvent()
    {
        gameObject.SetActive(false);
    }

    public void SetDataWorldPosition(string text, bool bMapHold, Vector3 worldPosition, bool bUnderUI = false)
    {
        txtMessage.text = Localize.GetValue(text);
        this.bMapHold = bMapHold;
        this.bUnderUI = bUnderUI;

        uiCamera = UIManager.Instance.UICamera;
        // The world point is applied at once, so the toast shows there before the clamp coroutine
        // runs.
        rectTransform.position = worldPosition;
        // Records the unclamped point so Update has a hold position until the clamp coroutine
        // replaces it.
        holdScreenPosition = uiCamera.WorldToScreenPoint(worldPosition);
        MapCameraPos = MapManager.Instance.baseCamera.transform.position;

        gameObject.SetActive(true);

        StartCoroutine(ClampFromWorldPosition());

        tweenAlpha.enabled = true;
        tweenPosition.enabled = true;
    }

    public void SetDataScreenPosition(string text, bool bMapHold, Vector3 screenPosition, bool bUnderUI = false)
    {
        txtMessage.text = Localize.GetValue(text);
        // Unlike SetDataWorldPosition, no position is set here; the clamp coroutine and Update
        // derive it from this screen point.
        holdScreenPosition = screenPosition;
        this.bMapHold = bMapHold;
        this.bUnderUI = bUnderUI;

        uiCamera = UIManager.Instance.UICamera;

        // Activation has to come before StartCoroutine, since Unity cannot start a coroutine on an
        // inactive GameObject.
        gameObject.SetActive(true);

        StartCoroutine(ClampFromScreenPosition());

        tweenAlpha.enabled = true;
        tweenPosition.enabled = true;
    }
}
