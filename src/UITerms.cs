/*
 * Shows two agreement buttons, one for terms and one for privacy, and closes only when both are
 * on. Each button flips its flag, swaps its sprite between gray and yellow, changes its text
 * outline colour and then calls CheckAgree. When both flags are true, CheckAgree stores TERMS as
 * true in DevicePrefs and hides the window, passing the callback given to SetData. Escape opens a
 * quit confirmation instead of closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;


//게임 시작시 및 설정에서 출력되는 UI
[UIAttribute(Type = typeof(UITerms), UniqueID = "UITerms", PrefabPath = "Depth2/UITerms/UITerms", CanvasType = EUICanvasType.MIDDLE, IsExternalTouch = true, UseDim = true, IsMovable = true, HideUIMain = false)]
public class UITerms : UIBehaviour
{
    [Header("[UITerms]")]
    public Image imageTerms;
    public Image imagePrivate;
    public Text textTerms;
    public Text textPrivate;

    private bool isTerms;
    private bool isPrivate;

    /// <summary>
    /// This is null until SetData is called, and it is handed to Hide unchanged.
    /// </summary>
    private UnityAction m_CallBack;

    protected override void OnEnable()
    {
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Only the flags are reset here, and the sprites and outline colours stay as they were.
    /// </summary>
    public override void Init()
    {
        isTerms = false;
        isPrivate = false;
    }

    public void SetData(UnityAction actionCallBack)
    {
        m_CallBack = actionCallBack;
    }

    private void CheckAgree()
    {
        // Turning on terms and then privacy closes the window on the second press, while switching
        // either one off first keeps it open.
        if (isTerms && isPrivate)
        {
            DevicePrefs.SetBool(EDevicePrefs.TERMS, true);
            Hide(m_CallBack);
        }
    }

    public void OnButtonTerms()
    {
        // Off is shown by the gray sprite with a Color200 outline, and on by the yellow sprite
        // with a Color106 outline.
        if (isTerms)
        {
            isTerms = false;
            imageTerms.sprite = Resources.Load<Sprite>("Texture/Term/btn_gray");
            UIHelper.SetOutlineColor(textTerms, EColorTable.Color200);
        }
        else
        {
            isTerms = true;
            imageTerms.sprite = Resources.Load<Sprite>("Texture/Term/btn_yellow");
            UIHelper.SetOutlineColor(textTerms, EColorTable.Color106);
        }
        CheckAgree();
    }

    public void OnButtonPrivate()
    {
        // This mirrors OnButtonTerms but works on isPrivate, imagePrivate and textPrivate.
        if (isPrivate)
        {
            isPrivate = false;
            imagePrivate.sprite = Resources.Load<Sprite>("Texture/Term/btn_gray");
            UIHelper.SetOutlineColor(textPrivate, EColorTable.Color200);
        }
        else
        {
            isPrivate = true;
            imagePrivate.sprite = Resources.Load<Sprite>("Texture/Term/btn_yellow");
            UIHelper.SetOutlineColor(textPrivate, EColorTable.Color106);
        }
        CheckAgree();
    }


    public override void OnButtonEscape()
    {
        // Escape does not close this window; it shows an alert whose OK callback is GameQuit,
        // which calls Application.Quit.
        UIAlert.Show("TXT_ALARM",  "MSG_QUIT_GAME", "BTN_OK", GameQuit, false, false);
    }

    //게임종료
    private void GameQuit()
    {
        Application.Quit();
    }

}
