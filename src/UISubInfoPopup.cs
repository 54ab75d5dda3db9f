/*
 * Shows a popup with a localized title, subtitle, body and OK-button label, and optionally a close
 * button. SetInfo copies the info into a static field, fills the texts from localization keys and
 * adds any supplied OK callback to m_OnButtonOKEvent. Escape is routed to OK, and both OK and
 * close call the base handler and then Hide.
 */
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UISubInfoPopup), UniqueID = "UISubInfoPopup", PrefabPath = "Depth3/UISubInfoPopup",  HideUIMain = false, IsExternalTouch =false, IsMovable = true)]
public class UISubInfoPopup : UIBehaviour
{
    private const string ATLAS = "UI/Depth3/Depth3";

    public struct UISubInfo
    {
        public string strTitle;             
        public string strSubTitle;          
        public string strContent;           
        public UIEventDelegate btnOKEvent;
        public string btnOK;
        public bool isCloseBt;
        /// <summary>
        /// The defaults mean a caller passing only three strings gets the "BTN_OK" label key, no
        /// extra OK handler and a visible close button.
        /// </summary>
        public UISubInfo(string strTitle, string strSubTitle, string strContent, 
                                UIEventDelegate btnOKEvent = null, string btnOK = "BTN_OK" , bool isCloseBt = true)
        {
            this.strTitle = strTitle;
            this.strSubTitle = strSubTitle;
            this.strContent = strContent;
            this.btnOKEvent = btnOKEvent;
            this.btnOK = btnOK;
            this.isCloseBt = isCloseBt;
        }
    };

   
    public Text txtTitle;         
    public Text txtSubTitle;      
    public Text txtContent;       

    public Text txtButtonOK;

    public Image imageButtonOK;

    

    public GameObject objCloseBt;

    /// <summary>
    /// Static, so it holds the info from the most recent SetInfo call on any instance of this
    /// popup.
    /// </summary>
    static UISubInfo uiSubInfo;

    public void SetInfo(UISubInfo info)
    {
        uiSubInfo = info;
        txtTitle.text = Localize.GetValue(uiSubInfo.strTitle);        
        txtSubTitle.text = Localize.GetValue(uiSubInfo.strSubTitle);  
        txtContent.text = Localize.GetValue(uiSubInfo.strContent);
        txtButtonOK.text = Localize.GetValue(uiSubInfo.btnOK);

        objCloseBt.SetActive(uiSubInfo.isCloseBt);

        // The handler is added with += rather than assigned, so a null event leaves
        // m_OnButtonOKEvent unchanged.
        if (uiSubInfo.btnOKEvent != null)
        {
            m_OnButtonOKEvent += uiSubInfo.btnOKEvent;
        }
    }

    /// <summary>
    /// Escape acts as OK, so the OK path runs even when isCloseBt has hidden the close button.
    /// </summary>
    public override void OnButtonEscape()
    {        
        OnButtonOK();
    }

    public override void OnButtonClose()
    {
        base.OnButtonClose();
        Hide();       
    }

    public override void OnButtonOK()
    {
        base.OnButtonOK();
        Hide();
    }
}
