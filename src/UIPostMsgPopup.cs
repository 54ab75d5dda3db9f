/*
 * Popup that shows a post's title and message. Its delete button runs the callback given to
 * SetInfo, if there is one, and then hides the popup; UIPostCell passes a callback that claims the
 * post.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[UIAttribute(Type = typeof(UIPostMsgPopup), UniqueID = "PostMsgPopup", PrefabPath = "Depth2/UIPost/UIPostMsgPopup", UseDim = true, IsMovable = true)]
public class UIPostMsgPopup : UIBehaviour
{
    public Text txtMsgTitle;
    public Text txtMsg;

    private UnityAction DeleteAction;

    public void OnButtonDelete()
    {
        if (DeleteAction != null)
            DeleteAction();

        this.Hide(null);
    }

    /// <summary>
    /// Replaces any earlier callback, and leaving it out makes delete only close the popup.
    /// </summary>
    public void SetInfo(PostInfo pi, UnityAction _DeleteAction = null)
    {
        txtMsgTitle.text = pi.title;
        txtMsg.text = pi.msg;

        this.DeleteAction = _DeleteAction;
    }
}
