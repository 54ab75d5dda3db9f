/*
 * Shows a quit-confirmation dialog. The static Show opens it through UIManager and fills its
 * title, message and button from localization keys. OK runs the base handling and then quits the
 * application, while close only defers to the base class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIQuit), UniqueID = "QUIT", PrefabPath = "Depth3/UIQuit", IsExternalTouch = true, IsMovable = true, CanvasType = EUICanvasType.FRONT, HideUIMain = false)]
public class UIQuit : UIBehaviour
{
    public Text txtTitle;
    public Text txtContent;
    public Text txtButton;

    /// <summary>
    /// UIManager.Instance.Show<UIQuit>()와 같은 표현식 대체용.
    /// </summary>
    public static UIQuit Show()
    {
        UIQuit ret = SingletoneObject<UIManager>.Instance.Show<UIQuit>();
        // SetData runs only when UIManager returned an instance.
        if (null != ret)
        {
            ret.SetData();
        }
        return ret;
    }

    public void SetData()
    {
        txtTitle.text = Localize.GetValue("TXT_QUIT_GAME");
        txtContent.text = Localize.GetValue("MSG_QUIT_GAME");
        txtButton.text = Localize.GetValue("BTN_OK");
    }

    public override void OnButtonClose()
    {
        base.OnButtonClose();
    }

    public override void OnButtonOK()
    {
        base.OnButtonOK();

        AppQuit();
    }

    private void AppQuit()
    {
        // Application.Quit has no effect in the Unity Editor.
        Application.Quit();
    }
}
