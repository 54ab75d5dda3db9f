/*
 * Fills one scroller cell from a UILevelUpItemInfo. A count above one shows "+N" and hides the
 * notification image, otherwise the image shows. Product icons are scaled to 0.6.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILevelUpItem : MonoBehaviour, IReuseableScrollerElement {
  public Image image;
  public Image imgNoti;
  public TextMeshProUGUI txt;

  public void OnSetting(object obj) {
    var info = (UILevelUpItemInfo)obj;

    image.sprite = info.sprite;

    if (info.count > 1) {
      UIHelper.SetActive(imgNoti, false);
      txt.text = string.Format("+{0}", info.count);
      UIHelper.SetActive(txt, true);
    }
    else {
      UIHelper.SetActive(imgNoti, true);
      UIHelper.SetActive(txt, false);
    }

    image.transform.localScale = Vector3.one * (info.isItem ? 0.6f : 1f);
  }
}
