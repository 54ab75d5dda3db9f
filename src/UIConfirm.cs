/*
 * A confirmation popup opened through a static entry point that stores the caller's settings in a
 * static field and then applies them to the returned view. Show asks the UI manager for the view,
 * saves the info, and calls SetData, which localizes four text keys, toggles the close button,
 * picks one of two layouts by confirm type, and attaches the caller's button callbacks. OK and
 * Cancel both run the base handling and then hide the popup, and Escape is routed to Cancel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ЧиЛѓЕЕ : ФнЙф
/// МГИэ : AlertАќ ААРК АЩЗЮ НсКИИщ ЕЧДТ UI
/// </summary>
[UIAttribute(Type = typeof(UIConfirm), UniqueID = "UIConfirm", PrefabPath = "Depth3/UIConfirm", IsMovable = true, HideUIMain = false)]
public class UIConfirm: UIBehaviour
{
    #region ЛѕЗЮ УпАЁЕШ ЧдМі

    /// <summary>
    /// ОЦЦВЖє ХыРЯ
    /// </summary>
    readonly string ATLAS = "UI/Depth3/Depth3";

    #endregion

    #region НКХзРЬСі

    /// <summary>
    /// ХИРЬЦВ
    /// </summary>
    public Text txtTitle;

    /// <summary>
    /// ФСХйУї
    /// </summary>
    public Text txtContent;
    
    /// <summary>
    /// ЙіЦАЧЅНУ : HAVE ONE
    /// </summary>
    public Text txtButtonOK;
    
    /// <summary>
    /// ЙіЦАЧЅНУ : HAVE ONE
    /// </summary>
    public Text txtButtonCancel;

    public Image imageButtonOK;
    public Image imageButtonCancel;

    public GameObject objCloseBt;
    public GameObject objStar;

    #endregion

    /// <summary>
    /// Shared by every instance. Show writes it before calling SetData, and SetData reads only this
    /// field, so SetData relies on Show having run first.
    /// </summary>
    static UIConfirmInfo uiConfirmInfo;

    /// <summary>
    /// UIИІ ШЃУтЧЯДТ ЧдМі
    /// </summary>
    static public void Show(UIConfirmInfo confirmInfo)
    {
        UIConfirm view = SingletoneObject<UIManager>.Instance.Show<UIConfirm>(); //UIИІ ЖчПьДТДй
        
        uiConfirmInfo = confirmInfo;

        // When the manager returns null, the info is still stored, but no text, layout or
        // callbacks are applied.
        if (null != view)
        {
            view.SetData();
        }
    }

    void SetData()
    {
        txtTitle.text = Localize.GetValue(uiConfirmInfo.title);
        txtContent.text = Localize.GetValue(uiConfirmInfo.content);
        txtButtonOK.text = Localize.GetValue(uiConfirmInfo.btnOK);
        txtButtonCancel.text = Localize.GetValue(uiConfirmInfo.btnCancel);

        objCloseBt.SetActive(uiConfirmInfo.isCloseBt);

        // REVIEW enables external touch, outlines the title, and raises the content from y 143 to
        // 174. It also shows the star, puts OK on the right at x 110 and Cancel on the left at x
        // -100, and uses the green OK sprite. Any other type swaps the two buttons, hides the star
        // and uses the yellow sprite.
        if (uiConfirmInfo.eType == UIConfirmInfo.eConfirmType.REVIEW)
        {
            Attribute.IsExternalTouch = true;
            UIHelper.SetOutlineColor(txtTitle, EColorTable.Color112);

            txtContent.transform.localPosition = new Vector3(0f, 174f, 0f);
            objStar.SetActive(true);

            imageButtonOK.transform.localPosition = new Vector3(110f, 27f, 0f);
            imageButtonCancel.transform.localPosition = new Vector3(-100f, 27f, 0f);

            imageButtonOK.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_green");
        }
        else
        {
            Attribute.IsExternalTouch = false;

            UIHelper.SetOutlineColor(txtTitle, EColorTable.None);
            txtContent.transform.localPosition = new Vector3(0f, 143f, 0f);
            objStar.SetActive(false);

            imageButtonOK.transform.localPosition = new Vector3(-100f, 27f, 0f);
            imageButtonCancel.transform.localPosition = new Vector3(110f, 27f, 0f);

            imageButtonOK.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(ATLAS, "btn_yellow");
        }
         

        // Callbacks are added with +=, so they join whatever handlers are already attached to the
        // view. Nothing here removes earlier ones.
        if (null != uiConfirmInfo.btnOKEvent)
        {
            m_OnButtonOKEvent += uiConfirmInfo.btnOKEvent;
        }

        if (null != uiConfirmInfo.btnCancelEvent)
        {
            m_OnButtonCloseEvent += uiConfirmInfo.btnCancelEvent;
        }
    }
     
    /// <summary>
    /// Escape goes through the same path as Cancel, including the base cancel handling and the
    /// hide.
    /// </summary>
    public override void OnButtonEscape()
    {
        OnButtonCancel();
    }

    #region ЙіЦА МТЦУ
    public override void OnButtonOK() {
        base.OnButtonOK();

        // Hides only after the base OK handling has finished.
        Hide(null);
    }

    public override void OnButtonCancel() {
        base.OnButtonCancel();
        Hide(null);
    }
    #endregion

    public struct UIConfirmInfo
    {
        public enum eConfirmType
        {
            NONE,
            REVIEW,
        }

        public eConfirmType eType;

        /// <summary>
        /// TitleTxt
        /// </summary>
        public string title;

        /// <summary>
        /// ContentTxt
        /// </summary>
        public string content;

        public UIEventDelegate btnOKEvent;

        public string btnOK;

        public UIEventDelegate btnCancelEvent;

        public string btnCancel;

        public bool isCloseBt;

        /// <summary>
        /// Only the type, title, content and OK callback are required. The defaults give the label
        /// keys "BTN_YES" and "BTN_NO", no cancel callback, and a visible close button.
        /// </summary>
        public UIConfirmInfo(eConfirmType eType, string title, string content, UIEventDelegate btnOKEvent, string btnOK = "BTN_YES", UIEventDelegate btnCancelEvent = null, string btnCancel = "BTN_NO", bool isCloseBt = true)
        {
            this.eType = eType;
            this.title = title;
            this.content = content;
            this.btnOKEvent = btnOKEvent;
            this.btnOK = btnOK;
            this.btnCancelEvent = btnCancelEvent;
            this.btnCancel = btnCancel;
            this.isCloseBt = isCloseBt;
        }
    }
}
