/*
 * One option row for a quality setting, currently only skeleton animation quality, offering three
 * choices. OnSetting receives the setting as a boxed int from the reusable scroller, labels the
 * row, and marks the choice matching the GameManager's current value. OnButtonItem writes a new
 * value to the GameManager for the pressed choice, then redraws the marks the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionQualityItem : MonoBehaviour, IReuseableScrollerElement
{
    public enum EOptionItem
    {
        ANIMATION,
        MAX,
    }

    [SerializeField]
    private EOptionItem eOptionItem = EOptionItem.ANIMATION;
    [SerializeField]
    private Text txtTitle = null;
    [SerializeField]
    private Image[] imgItems = null;
    [SerializeField]
    private Text[] txtItems = null;

    /// <summary>
    /// Choice index 0, 1, 2 stores quality 1, 3, 5; any other index leaves the value unchanged but
    /// still clears and redraws the marks.
    /// </summary>
    public void OnButtonItem(int index)
    {
        switch (eOptionItem)
        {
            case EOptionItem.ANIMATION:
            {
                switch (index)
                {
                    case 0: SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality = 1; break;
                    case 1: SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality = 3; break;
                    case 2: SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality = 5; break;
                }
            }
            break;
        }

        // All marks are cleared first, so at most one stays lit after the switch below.
        for (int i = 0; i < imgItems.Length; ++i)
        {
            UIHelper.SetActive(imgItems[i], false);
        }

        switch (eOptionItem)
        {
            case EOptionItem.ANIMATION:
            {
                // Reads back the stored value rather than the pressed index, so a quality other
                // than 1, 3 or 5 leaves no mark shown.
                switch (SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality)
                {
                    case 1: UIHelper.SetActive(imgItems[0], true); break;
                    case 3: UIHelper.SetActive(imgItems[1], true); break;
                    case 5: UIHelper.SetActive(imgItems[2], true); break;
                }
            }
            break;
        }
    }

    public void OnSetting(object obj)
    {
        // The scroller's data must be a boxed int; it is unboxed and cast to the enum, so 0 gives
        // ANIMATION.
        int value = (int)obj;
        eOptionItem = (EOptionItem)value;
        txtTitle.text = Localize.GetValue("TXT_OPTION_SPEC_{0}", eOptionItem);
        // Labels go high, middle, low at positions 0, 1, 2, which OnButtonItem maps to quality 1,
        // 3, 5.
        txtItems[0].text = Localize.GetValue("TXT_OPTION_SPEC_HIGH");
        txtItems[1].text = Localize.GetValue("TXT_OPTION_SPEC_MIDDLE");
        txtItems[2].text = Localize.GetValue("TXT_OPTION_SPEC_LOW");

        for (int i = 0; i < imgItems.Length; ++i)
        {
            UIHelper.SetActive(imgItems[i], false);
        }

        switch (eOptionItem)
        {
            case EOptionItem.ANIMATION:
            {
                // Same mapping as in OnButtonItem: quality 1, 3, 5 lights mark 0, 1, 2.
                switch (SingletoneObject<GameManager>.Instance.SkeletonAnimationQuality)
                {
                    case 1: UIHelper.SetActive(imgItems[0], true); break;
                    case 3: UIHelper.SetActive(imgItems[1], true); break;
                    case 5: UIHelper.SetActive(imgItems[2], true); break;
                }
            }
            break;
        }
    }
}
