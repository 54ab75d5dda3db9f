/*
 * Top-of-screen notification that queues ToastUITopInfo entries and shows them one at a time in
 * one of three layouts: storage extension, building, or plain icon. SetData pushes an entry and
 * shows it at once only when no alpha tween is running and that entry is the only one queued. Each
 * time the alpha tween finishes, PeekNextToast pops the next entry, or deactivates the object when
 * the queue is empty.
 */
using UnityEngine;

using uTools;

using UnityEngine.UI;

/// <summary>
/// The flags pick the layout in ShowToast, with isStorage checked before isBuidling; prevCount is
/// used only by the storage layout, which ignores sprite, strTitle and strMsg.
/// </summary>
public class ToastUITopInfo
{
    public bool isStorage;
    public int prevCount;
    public bool isBuidling;
    public Sprite sprite;
    public string strTitle;
    public string strMsg;
}

public class ToastUITop : MonoBehaviour
{
    /// <summary>
    /// Pending toasts in arrival order, popped from index 0.
    /// </summary>
    private ListQueue<ToastUITopInfo> qInfo = new ListQueue<ToastUITopInfo>();

    public uTweenAlpha tweenAlpha;
    public uTweenPosition tweenPosition;

    [Header("[Default]")]
    public Image imgIcon;
    public Text txtTitle;
    public Text txtMsg;

    [Header("[Storage]")]
    public Image imgBuilding;
    public GameObject goStorageMsg;
    public Text txtPrevCount;
    public Text txtCurrCount;

    private void Awake()
    {
        tweenAlpha.AddFinishedEvent(PeekNextToast);
    }

    private void PeekNextToast()
    {
        if (qInfo.Count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ShowToast(qInfo.Pop(0));
        }
    }

    private void SetDataStorage(int prevCount)
    {
        UIHelper.SetActive(imgIcon, false);
        UIHelper.SetActive(imgBuilding, true);
        // The storage layout uses building thumbnail 1002 and reads the new count from UserManager
        // at display time rather than from the queued entry.
        imgBuilding.sprite = GameHelper.GetBuildingThumbnailSprite(1002);
        txtTitle.text = Localize.GetValue("TXT_STORAGE_EXTEND_COMPLETE");
        UIHelper.SetActive(txtMsg, false);
        txtPrevCount.text = prevCount.ToString();
        txtCurrCount.text = UserManager.Instance.StorageMaxCount.ToString();
        goStorageMsg.SetActive(true);
    }

    private void SetDataBuilding(Sprite spriteBuilding, string txtTitle, string txtMsg)
    {
        UIHelper.SetActive(imgIcon, false);
        UIHelper.SetActive(imgBuilding, true);
        imgBuilding.sprite = spriteBuilding;
        this.txtTitle.text = Localize.GetValue(txtTitle);
        this.txtMsg.text = Localize.GetValue(txtMsg);
        UIHelper.SetActive(this.txtMsg, true);
        goStorageMsg.SetActive(false);
    }

    private void SetData(Sprite spriteIcon, string txtTitle, string txtMsg)
    {
        UIHelper.SetActive(imgIcon, true);
        UIHelper.SetActive(imgBuilding, false);
        imgIcon.sprite = spriteIcon;
        this.txtTitle.text = Localize.GetValue(txtTitle);
        this.txtMsg.text = Localize.GetValue(txtMsg);
        UIHelper.SetActive(this.txtMsg, true);
        goStorageMsg.SetActive(false);
    }

    public void SetData(ToastUITopInfo info)
    {
        qInfo.Push(info);

        // If the alpha tween is still running, or other entries were already queued, the new entry
        // waits for PeekNextToast.
        if (!tweenAlpha.enabled && qInfo.Count == 1)
        {
            ShowToast(qInfo.Pop(0));
        }
    }

    private void ShowToast(ToastUITopInfo info)
    {
        if (info.isStorage)
        {
            SetDataStorage(info.prevCount);
        }
        else if (info.isBuidling)
        {
            SetDataBuilding(info.sprite, info.strTitle, info.strMsg);
        }
        else
        {
            SetData(info.sprite, info.strTitle, info.strMsg);
        }

        gameObject.SetActive(true);

        // Re-enabling the alpha tween for each toast is what later leads to the next PeekNextToast
        // call when it finishes.
        tweenAlpha.ForceStart = true;
        tweenAlpha.enabled = true;

        tweenPosition.ForceStart = true;
        tweenPosition.enabled = true;
    }
}
