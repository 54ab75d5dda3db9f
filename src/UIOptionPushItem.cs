/*
 * Shows one row of the push settings list, with a localized label for its push type and a
 * checkmark matching the stored notification state; the checkbox flips that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionPushItem : MonoBehaviour, IReuseableScrollerElement {

    const string LOCALIZE_KEY = "TXT_OPTION_{0}";

    public Text txtMsg;

    public Image imgCheck;

    private EPushType eType;

    public void OnSetting(object obj)
    {
        // obj is the boxed int the list was filled with, so any other type fails this cast.
        int index = (int)obj;
        eType = (EPushType)index;

        txtMsg.text = Localize.GetValue(LOCALIZE_KEY, eType);

        imgCheck.enabled = SingletoneObject<LocalNotificationManager>.Instance.GetLocalNotificationState(eType);
    }

    public void OnButtonCheckBox()
    {
        bool state = SingletoneObject<LocalNotificationManager>.Instance.GetLocalNotificationState(eType);

        // The checkmark and the stored state are both set from the same negated value, which keeps
        // them in step.
        imgCheck.enabled = !state;

        SingletoneObject<LocalNotificationManager>.Instance.SetLocalNotificationState(eType, !state);
    }
}
