/*
 * Login screen panel: when enabled it shows the Facebook, Google and Guest buttons, hides Game
 * Center and registers its alpha panel with the back canvas bounds. Each login button passes its
 * ESocial type to MainScene and blocks UI events. The account popup stores an OK and a remake
 * callback; either button runs its callback and then hides the popup, while close hides it without
 * calling either.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityCustomDebug;


public class UserLogin : MonoBehaviour
{
    public MainScene m_MainScene;
    

    public GameObject Btn_FaceBook;
    public GameObject Btn_Google;
    public GameObject Btn_GameCenter;
    public GameObject Btn_Guest;
    public GameObject AskUseAccountPopup;


    private bool ClickBtn;

    UnityAction m_OKCallBack;
    UnityAction m_RemakeCallBack;


    public RectTransform rtAlphaPanel;

    //계정 2개 이상 연결시
    #region :: 계정 2개 이상 연결시 ::
    void OnEnable()
    {
        Btn_FaceBook.SetActive(true);
        Btn_Guest.SetActive(true);
        // The Game Center button is always hidden here.
        Btn_GameCenter.SetActive(false);
        Btn_Google.SetActive(true);


        SingletoneObject<UIManager>.Instance.GetCanvasObject(EUICanvasType.BACK).GetComponent<SetCanvasBounds>().AddSubPanel(rtAlphaPanel);
    }
    

    public void OnButtonFacebook()
    {
        m_MainScene.SetLoginType(ESocial.FaceBook);
        // The block is lifted elsewhere; SocialManager's failure paths call UnblockEvent.
        SingletoneObject<UIManager>.Instance.BlockEvent();
    }

    public void OnButtonGoogle()
    {
        m_MainScene.SetLoginType(ESocial.Google);
        SingletoneObject<UIManager>.Instance.BlockEvent();
    }

    public void OnButtonGameCenter()
    {
        m_MainScene.SetLoginType(ESocial.GameCenter);
        SingletoneObject<UIManager>.Instance.BlockEvent();
    }

    public void OnButtonGuest()
    {
        m_MainScene.SetLoginType(ESocial.Guest);
        SingletoneObject<UIManager>.Instance.BlockEvent();
    }

    public void OnButtonClose()
    {
        AskUseAccountPopup.SetActive(false);
    }

    public void ShowPopup(UnityAction OkCallBack = null, UnityAction RemakeCallBack = null)
    {
        // Each call replaces the earlier callbacks, and null leaves that button doing nothing but
        // closing the popup.
        m_OKCallBack = OkCallBack;
        m_RemakeCallBack = RemakeCallBack;
        AskUseAccountPopup.SetActive(true);
    }


    public void OnButtonUse()
    {
        if (m_OKCallBack != null)
            m_OKCallBack();

        AskUseAccountPopup.SetActive(false);
    }
    public void OnButtonReMake()
    {
        if (m_RemakeCallBack != null)
            m_RemakeCallBack();

        AskUseAccountPopup.SetActive(false);
    }

    
    #endregion 
}
