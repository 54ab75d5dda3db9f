/*
 * On enable, finds a Canvas under the root and, only if its scale factor exceeds 1, sets this
 * object's X and Y scale from the screen size against ScreenCriteriaSize.
 */
using UnityEngine;

public class SpineSizeScreenRatio : MonoBehaviour
{
    private Canvas                      RootCanvas;
    public Vector2                      ScreenCriteriaSize = new Vector2(1280, 720);

    void OnEnable()
    {
        if (null == RootCanvas)
        {
            RootCanvas = this.transform.root.GetComponentInChildren<Canvas>();
        }
        if (null == RootCanvas)
        {
            return;
        }

        if (RootCanvas.scaleFactor <= 1)
        {
            return;
        }

        float ratio = (float)Screen.width / (float)ScreenCriteriaSize.x;
        float ratio_ = (float)Screen.height / (float)ScreenCriteriaSize.y;
        // Takes the larger axis ratio; times ScreenCriteriaSize.x / width this gives 1 when width
        // dominates, but 1280x1080 against 1280x720 gives 1 * 1.5 = 1.5.
        float ratio__ = ratio < ratio_ ? ratio_ : ratio;
        float originalRatio = ScreenCriteriaSize.x / Screen.width;
        float consideredRatio = originalRatio * ratio__;
        float consideredRatioY = originalRatio * ratio__;

        transform.localScale = new Vector3(consideredRatio, consideredRatioY, 1);
    }
}
