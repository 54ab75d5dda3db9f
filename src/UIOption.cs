/*
 * Drives the options popup. The main panel holds music and effect volume and mute controls.
 * Sub-panels cover account linking, push toggles, language, quality and help, and all of them
 * share one title text, a back button and a cafe button. Opening a sub-panel hides the main panel,
 * shows the back button and hides the cafe button; escape, close and a fresh Show all return to
 * the main panel. Multitouch is off while the popup is shown and back on when it is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[UI(Type = typeof(UIOption), UniqueID = "UIOption",
            PrefabPath = "Depth2/UIOption/UIOption", IsMovable = true)]
public class UIOption : UIBehaviour {

    /// <summary>
    /// Platform of the pending social login; CheckUserID reads it when the login returns, so it
    /// must be set before SocialLogin starts.
    /// </summary>
    private ESocial ePlatform;

    [Header("[Default]")]
    public Text txtTitle;
    public Text txtServer;
    public Text txtVersion;
    public GameObject btnBack;
    public GameObject btnCafe;

    [Header("[Main]")]
    public GameObject goMain;
    public Image imgBGM;
    public Slider slBGMVolume;
    public Image imgEffect;
    public Slider slEffectVolume;

    [Header("[Account]")]
    public GameObject goAccount;
    public Text txtUserID;
    public GameObject[] arrAccountState;
    public GameObject goBtnAccountFacebook;
    public GameObject goBtnAccountGoogle;
    public GameObject goBtnAccountGamecenter;

    [Header("[Push]")]
    public GameObject goPush;
    public ReuseableScroller reuseScrollPush;

    [Header("[Language]")]
    public GameObject goLanguage;
    public GameObject btnLanguage;

    [Header("[Quality]")]
    public GameObject goQuality;
    public ReuseableScroller reuseScrollQuality;

    [Header("[Help]")]
    public GameObject goHelp;

    /// <summary>
    /// When true, the cafe button is hidden while a sub-panel is open and shown again on return to
    /// the main panel; Awake sets it to true.
    /// </summary>
    private bool ViewCafe;

    private void Awake()
    {
        txtVersion.text = Application.version;

        // The displayed ID is the user number with a fixed "DVW_" prefix.
        txtUserID.text = string.Format("DVW_{0}", UserManager.USER.uNo);

        // Each mute icon gets a grayscale material; _GrayscaleAmount 1 grays it out when muted and
        // 0 shows it in colour.
        GameHelper.SetGrayScaleChild(imgBGM.transform);
        imgBGM.material.SetFloat("_GrayscaleAmount", SoundManager.BGM_MUTE ? 1 : 0);

        GameHelper.SetGrayScaleChild(imgEffect.transform);
        imgEffect.material.SetFloat("_GrayscaleAmount", SoundManager.EFFECT_MUTE ? 1 : 0);

        ViewCafe = true;
        btnCafe.SetActive(true);
        
        SingletoneObject<SocialManager>.Instance.Activate();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Input.multiTouchEnabled = true;
    }

    public override void Show(bool bUpdate = false)
    {
        base.Show(bUpdate);

        // Multitouch is off only while the popup is open; OnDisable turns it back on.
        Input.multiTouchEnabled = false;

        // Sliders are resynced on every Show so they match the volumes stored in SoundManager.
        slBGMVolume.value = SoundManager.BGM_VOLUME;
        slEffectVolume.value = SoundManager.EFFECT_VOLUME;

        txtServer.text = Localize.GetValue("TXT_SERVER_{0}", WebManager.ConnectedServer);
        txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE");
        
        // If the popup was last left on a sub-panel, the layout is reset to the main panel before
        // it is seen.
        if (goMain.activeSelf == false)
        {
            goAccount.SetActive(false);
            goPush.SetActive(false);
            goLanguage.SetActive(false);
            goQuality.SetActive(false);
            goHelp.SetActive(false);
            btnBack.SetActive(false);
            if (ViewCafe)
                btnCafe.SetActive(true);
            goMain.SetActive(true);
        }
    }

    public override void OnButtonEscape()
    {
        // Escape closes the popup only from the main panel; from any sub-panel it acts as the back
        // button.
        if (goMain.activeSelf)
        {
            base.OnButtonEscape();
        }
        else
        {
            goAccount.SetActive(false);
            goPush.SetActive(false);
            goLanguage.SetActive(false);
            goQuality.SetActive(false);
            goHelp.SetActive(false);
            txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE");
            btnBack.SetActive(false);
            if (ViewCafe)
                btnCafe.SetActive(true);
            goMain.SetActive(true);
        }
    }

    public override void OnButtonClose()
    {
        // Restores the main-panel layout after closing so the next opening does not start on a
        // sub-panel.
        base.OnButtonClose();

        btnBack.SetActive(false);

        if (ViewCafe)
            btnCafe.SetActive(true);

        goMain.SetActive(true);

        goAccount.SetActive(false);
        goPush.SetActive(false);
        goLanguage.SetActive(false);
        goQuality.SetActive(false);
        goHelp.SetActive(false);
    }

    #region [Main]

    #region BGM
    public void OnButtonBGMMute()
    {
        // Flips the mute flag and regrays the icon to match: muted gives 1, unmuted gives 0.
        SoundManager.BGM_MUTE = !SoundManager.BGM_MUTE;

        imgBGM.material.SetFloat("_GrayscaleAmount", SoundManager.BGM_MUTE ? 1 : 0);
    }

    public void OnButtonBGMVolume(float fVolume)
    {
        // The stored volume comes from the slider itself, not from the fVolume argument; the
        // effect handler below works the same way.
        SoundManager.BGM_VOLUME = slBGMVolume.value;
    }
    #endregion

    #region Effect
    public void OnButtonEffectMute()
    {
        SoundManager.EFFECT_MUTE = !SoundManager.EFFECT_MUTE;

        imgEffect.material.SetFloat("_GrayscaleAmount", SoundManager.EFFECT_MUTE ? 1 : 0);
    }

    public void OnButtonEffectVolume(float fVolume)
    {
        SoundManager.EFFECT_VOLUME = slEffectVolume.value;
    }
    #endregion

    #endregion

    #region [Account]
    public void OnButtonAccount()
    {
        txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE_ACCOUNT");

        goAccount.SetActive(true);

        goMain.SetActive(false);
        
        btnBack.SetActive(true);
        if (ViewCafe)
            btnCafe.SetActive(false);
        

        // arrAccountState must hold at least four markers in this fixed order: guest, Google Play,
        // Game Center, Facebook.
        arrAccountState[0].SetActive(UserManager.USER.IsGuest);
        arrAccountState[1].SetActive(UserManager.USER.IsGooglePlay);
        arrAccountState[2].SetActive(UserManager.USER.IsGameCenter);
        arrAccountState[3].SetActive(UserManager.USER.IsFacebook);

        // A link button appears only when that platform is not yet linked and the account is a
        // guest or uses the other platform. For example, a guest sees both buttons, a Google Play
        // account sees only Facebook, and an account that is only Game Center sees neither. The
        // Game Center button is never changed here.
        goBtnAccountFacebook.SetActive(!UserManager.USER.IsFacebook && (UserManager.USER.IsGuest || UserManager.USER.IsGooglePlay));
        goBtnAccountGoogle.SetActive(!UserManager.USER.IsGooglePlay && (UserManager.USER.IsGuest || UserManager.USER.IsFacebook));
    }


    public void OnButtonConnectFacebook()
    {
        ePlatform = ESocial.FaceBook;
        // ePlatform is set first because CheckUserID, passed here as the callback, reads it.
        SingletoneObject<SocialManager>.Instance.SocialLogin(ESocial.FaceBook, CheckUserID);

        SingletoneObject<UIManager>.Instance.BlockEvent();
    }

    public void OnButtonConnectGoogle()
    {
        ePlatform = ESocial.Google;
        SingletoneObject<SocialManager>.Instance.SocialLogin(ESocial.Google, CheckUserID);

        SingletoneObject<UIManager>.Instance.BlockEvent();
    }

    /// <summary>
    /// Login callback that stores the returned account ID and the platform's integer enum value on
    /// the user, then sends the account registration for that platform.
    /// </summary>
    public void CheckUserID(string ID)
    {
        UserManager.USER.SaveAid = ID;
        UserManager.USER.SaveAt = (int)ePlatform;
        Operation.RegisterAccount(ePlatform, ID);
    }

    public void OnButtonLogout()
    {
        // Logout runs only as the delegate of this confirmation alert.
        UIAlert.Show("Option", "Logout", "BTN_OK", new UIEventDelegate(Logout));
    }

    public void Logout()
    {
        // The user and map managers are reinitialised before the splash scene loads, so the next
        // session starts from fresh state.
        SingletoneObject<UserManager>.Instance.Init();
        SingletoneObject<MapManager>.Instance.Init();
        
        SingletoneObject<HSceneManager>.Instance.LoadLevel(ESceneName.SPLASH);
    }

    #endregion

    #region [Push]
    public void OnButtonPush()
    {
        txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE_PUSH");

        btnBack.SetActive(true);
        if (ViewCafe)
            btnCafe.SetActive(false);

        goMain.SetActive(false);


        // Rows are built only while the list is empty. On the NA server index 0 is skipped, giving
        // rows 1 to 8; elsewhere the rows are 0 to 8. Each row receives its int index, which
        // UIOptionPushItem casts to EPushType.
        if (reuseScrollPush.Count == 0)
        {
            for (int i = 0; i < 9; ++i)
            {
                if (WebManager.ConnectedServer == EServer.NA && i == 0)
                    continue;
                reuseScrollPush.Add(i);
            }
        }

        goPush.SetActive(true);
    }
    #endregion

    #region [Language]
    public void OnButtonLanguage()
    {
        btnBack.SetActive(true);

        txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE_LANG");

        goLanguage.SetActive(true);

        goMain.SetActive(false);


        btnBack.SetActive(true);
        if (ViewCafe)
            btnCafe.SetActive(false);
    }

    public void OnButtonChangeLanguage(int languageCode)
    {
        // The enum value's name is the string stored as the language code.
        ELanguageCode code = (ELanguageCode)languageCode;

        string strCode = code.ToString();

        // Choosing the current language does nothing. Otherwise the push list is emptied so
        // OnButtonPush rebuilds it, the new code is stored, and the game reloads from the splash
        // scene.
        if (Localize.LanguageCode != strCode)
        {
            reuseScrollPush.Clear();
            Localize.LanguageCode = strCode;
            SingletoneObject<HSceneManager>.Instance.LoadLevel(ESceneName.SPLASH);
        }
    }
    #endregion

    #region [Quality]
    public void OnButtonQaulity()
    {
        txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE_SPEC");


        goQuality.SetActive(true);

        goMain.SetActive(false);

        
        // Like the push list, this list is filled only while empty, and it gets a single row with
        // index 0.
        if (reuseScrollQuality.Count == 0)
        {
            for (int i = 0; i < 1; ++i)
            {
                reuseScrollQuality.Add(i);
            }
        }

        btnBack.SetActive(true);
        if (ViewCafe)
            btnCafe.SetActive(false);
    }
    #endregion

    #region [Help]
    public void OnButtonHelp()
    {
        txtTitle.text = Localize.GetValue("TXT_OPTION_TITLE_HELP");

        goHelp.SetActive(true);

        goMain.SetActive(false);


        btnBack.SetActive(true);
        if (ViewCafe)
            btnCafe.SetActive(false);
    }

    public void OnButtonHelpTab(int index)
    {
        // Opens the help detail popup for the tab index chosen on this panel.
        UIOptionHelp ui = SingletoneObject<UIManager>.Instance.Show<UIOptionHelp>();
        ui.SetData(index);
    }
    #endregion

    #region [Contact]
    public void OnButtonContatct() // 1:1문의
    {
        // Blank lines are left for the user's message above a block listing the user number,
        // device model and OS.
        string strMsg = string.Format("{0}.\n\n\n\n---------------- \nUserNo : {1}\nDevice Model : {2}\nDevice OS : {3}\n----------------",
                                          Localize.GetValue("MSG_CONTACT_US"),
                                          UserManager.USER.uNo,
                                          SystemInfo.deviceModel,
                                          SystemInfo.operatingSystem);

        DeviceHelper.OpenMailApp("dvw@studio.example", Localize.GetValue("MSG_CONTACT_US_TITLE"), strMsg);
    }
    #endregion

    #region [Cafe]
    public void OnButtonCafe()
    {
        // The community widget is set to stay shown when the SDK unloads, given a start position
        // from the two arguments, and then started.
        GLink.sharedInstance().setShowWidgetWhenUnloadSDK(true);
        GLink.sharedInstance().setWidgetStartPosition(false, 20);
        GLink.sharedInstance().startWidget();
    }
    #endregion

    public void OnButtonEditor()
    {
    }

}
