/*
 * Draws one scroller tile from a UILevelItemInfo, choosing between no marker, a "+N" count or a
 * notification image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelItem : MonoBehaviour, IReuseableScrollerElement
{
    public Image image;
    public Image imgNoti;
    public Text txt;

    public void OnSetting(object obj)
    {
        UILevelItemInfo data = (UILevelItemInfo)obj;

        this.image.sprite = data.sprite;

        // Preview entries show only the image. New entries show "+N" when several buildings were
        // grouped, so count 3 gives "+3"; otherwise they show the notification image.
        if (data.info)
        {
            UIHelper.SetActive(imgNoti, false);
            UIHelper.SetActive(txt, false);
        }
        else
        {
            if (data.count > 1)
            {
                UIHelper.SetActive(imgNoti, false);
                txt.text = string.Format("+{0}", data.count);
                UIHelper.SetActive(txt, true);
            }
            else
            {
                UIHelper.SetActive(imgNoti, true);
                UIHelper.SetActive(txt, false);
            }
        }

        // Items are drawn at 0.6 scale and buildings at full size.
        this.image.transform.localScale = Vector3.one * (data.isItem ? 0.6f : 1f);
    }
}
