/*
 * Draws one requirement box of a dock ship and plays its fill animation. SetInfo chooses normal or
 * help-styled box sprites by is_help and shows a helper's profile picture for is_help 2. It then
 * shows either the item icon with an "x" count or, when the item number is not positive, the
 * opened completed box. SetInsertAction needs SetInfo to have run first, because it uses the
 * top-box image cached there. It blocks UI events, lifts the lid and hands the item to
 * BoxInsertAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDockBox : MonoBehaviour
{
    #region 중복
    public BoxInsertAction m_BoxInsertAction;
    public GameObject goBoxTop;
    public GameObject Complete;
    public Image Item;
    public Text txtItemCount;
    public GameObject Doit;
    #endregion

    #region Help
    [Header("Help")]
    public Image FrontBox;
    public Image BackBox;
    public Image TopBox;
    public GameObject goFriendIcon;
    public Image HelpUserPic;
    #endregion

    #region New_Asset
    public Image BoxPanel;
    public UIButton btnBox;
    #endregion

    /// <summary>
    /// Two-entry arrays, with index 0 for normal boxes and index 1 for help boxes. They are loaded
    /// on the first SetInfo call.
    /// </summary>
    private Sprite[] FrontBoxSprite;
    private Sprite[] BackBoxSprite;
    private Sprite[] TopBoxSprite;
    private bool isHelp;

    /// <summary>
    /// Cached by SetInfo and used by SetInsertAction to fade the lid.
    /// </summary>
    private Image TopBoxImage;

    public void SetInfo(DockRequireInfo info, string thumbnail = null)
    {
        if (TopBoxImage == null)
            TopBoxImage = goBoxTop.GetComponent<Image>();

        if (FrontBoxSprite == null)
        {
            FrontBoxSprite = new Sprite[2];
            FrontBoxSprite[0] = GameHelper.GetAtlasSprite("Depth2/Airport", "icon_boxfront");
            FrontBoxSprite[1] = GameHelper.GetAtlasSprite("Depth2/Airport", "icon_dock_boxfront2");
        }
        if (BackBoxSprite == null)
        {
            BackBoxSprite = new Sprite[2];
            BackBoxSprite[0] = GameHelper.GetAtlasSprite("Depth2/Airport", "icon_boxback");
            BackBoxSprite[1] = GameHelper.GetAtlasSprite("Depth2/Airport", "icon_dock_boxback2");
        }
        if (TopBoxSprite == null)
        {
            TopBoxSprite = new Sprite[2];
            TopBoxSprite[0] = GameHelper.GetAtlasSprite("Depth2/Airport", "icon_boxtop");
            TopBoxSprite[1] = GameHelper.GetAtlasSprite("Depth2/Airport", "icon_dock_boxtop2");
        }
        if (goFriendIcon != null)
        {
            goFriendIcon.SetActive(info.is_help == 1);
        }
        if (FrontBox != null)
        {
            FrontBox.sprite = info.is_help != 0 ? FrontBoxSprite[1] : FrontBoxSprite[0];
        }
        if (BackBox != null)
        {
            BackBox.sprite = info.is_help != 0 ? BackBoxSprite[1] : BackBoxSprite[0];
        }
        if (TopBox != null)
        {
            TopBox.sprite = info.is_help != 0 ? TopBoxSprite[1] : TopBoxSprite[0];
        }

        UIHelper.SetActive(HelpUserPic, false);

        // Stops coroutines on the picture component before a new profile image may be requested.
        HelpUserPic.StopAllCoroutines();
        if (info.is_help == 2)
        {
            // A passed thumbnail overrides the stored one and is written back to info.
            info.fThumb = string.IsNullOrEmpty(thumbnail) ? info.fThumb : thumbnail;
            if (!string.IsNullOrEmpty(info.fThumb))
            {
                UIHelper.SetActive(HelpUserPic, true);
                GameHelper.GetProfileImage(GameHelper.EProfileAtlas.Airport, info.fThumb, HelpUserPic);
            }
        }

        // Everything is hidden first, so the item and completed states below never show together.
        UIHelper.SetActive(Item, false);
        UIHelper.SetActive(txtItemCount, false);
        Complete.SetActive(false);
        goBoxTop.SetActive(false);
        Doit.SetActive(false);

        btnBox.DownSound = ESoundEffect.AIRPORT_BOX_TAP;

        if (info.no > 0)
        {
            UIHelper.SetActive(Item, true);
            UIHelper.SetActive(txtItemCount, true);

            Sprite sp = GameHelper.GetItemSprite(info.no);
            if (null != sp)
            {
                this.Item.sprite = sp;
            }
            txtItemCount.text = string.Format("x{0}", info.cnt);
            GameHelper.SetItemTextColor(txtItemCount, info.no, info.cnt);
        }
        else
        {
            Complete.SetActive(true);
            goBoxTop.SetActive(true);
            // The lid sits at y 62, opaque. SetInsertAction later moves it to y 160 and makes it
            // fully transparent.
            goBoxTop.transform.localPosition = new Vector3(0f, 62f, 0f);
            goBoxTop.GetComponent<Image>().color = Color.white;
            m_BoxInsertAction.HideInsertItem();

            btnBox.DownSound = ESoundEffect.AIRPORT_BOX_COMPLETE;
        }
    }

    /// <summary>
    /// 박스 열고 넣어주기
    /// </summary>
    public void SetInsertAction(int iNo, int Cnt, UnityEngine.Events.UnityAction callBack = null)
    {
        // Input is blocked before the lid and insert animation start.
        SingletoneObject<UIManager>.Instance.BlockEvent();

        // 박스 박살
        goBoxTop.transform.localPosition = new Vector3(0f, 160f, 0f);
        TopBoxImage.color = new Color(1f,1f,1f,0f);

        // 템 넣어주기
        m_BoxInsertAction.StartAction(iNo, Cnt, callBack, ESoundEffect.AIRPORT_BOX_MATERIAL);
    }
}
