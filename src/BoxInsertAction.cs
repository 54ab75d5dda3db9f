/*
 * Plays a UI animation of item images dropping into a box, then animates the box lid and fires a
 * callback. StartAction shows and sets the sprite on as many item images as fit, starts each
 * item's CurveAnimation with a sound, and chains the lid animation onto the last item's
 * completion. isAction stays true from the start until the lid animation finishes. Awake must run
 * first so the animation and lid image caches exist.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoxInsertAction : MonoBehaviour
{
    /// <summary>
    /// Set true at the start of StartAction and false only inside the lid animation's completion
    /// callback, so callers can poll it to avoid overlapping runs.
    /// </summary>
    [HideInInspector]
    public bool isAction;

    public CurveAnimation m_BoxTop;
    public Image[] m_InsertItems;

    /// <summary>
    /// Parallel to m_InsertItems: index i holds the CurveAnimation on the same GameObject, filled
    /// in Awake.
    /// </summary>
    private CurveAnimation[] m_InsertItemAni;

    private int MaxCount;

    private Image m_BoxTopImage;

    private void Awake()
    {
        m_InsertItemAni = new CurveAnimation[m_InsertItems.Length];
        for (int i = 0; i < m_InsertItems.Length; ++i)
        {
            m_InsertItemAni[i] = m_InsertItems[i].GetComponent<CurveAnimation>();
        }

        m_BoxTopImage = m_BoxTop.GetComponent<Image>();
    }
    
    public void HideInsertItem()
    {
        for (int i = 0; i < m_InsertItems.Length; ++i)
        {
            UIHelper.SetActive(m_InsertItems[i], false);
        }
    }

    public void StartAction(int ItemNo, int ItemCnt, UnityAction CallBack = null, ESoundEffect eSoundEffect = ESoundEffect.NONE)
    {
        isAction = true;

        // Clamped to the number of slots, e.g. ItemCnt 7 with 5 images gives 5; with zero or less
        // both loops are empty, so nothing animates, the callback never runs and isAction stays
        // true.
        MaxCount = (ItemCnt > m_InsertItems.Length) ? m_InsertItems.Length : ItemCnt;

        HideInsertItem();
        for (int i = 0; i < MaxCount; ++i)
        {
            UIHelper.SetActive(m_InsertItems[i], true);
            m_InsertItems[i].sprite = GameHelper.GetItemSprite(ItemNo);
        }

        for (int i = 0; i < MaxCount; ++i)
        {
            SoundManager.Play(eSoundEffect, 0.2f * i);
            if (i != MaxCount - 1)
            {
                m_InsertItemAni[i].PlayAnimation();
            }
            else
            {
                // Only the last item's completion triggers the lid, so the lid follows that item
                // rather than waiting on every item.
                m_InsertItemAni[i].PlayAnimation(0, () =>
                {
                    // The lid is reset to a fixed start position and made fully transparent before
                    // its own animation runs.
                    m_BoxTop.transform.localPosition = new Vector3(0, 90, 0);
                    m_BoxTopImage.color = new Color(1, 1, 1, 0);
                    UIHelper.SetActive(m_BoxTop, true);
                    m_BoxTop.PlayAnimation(0, () =>
                    {
                        isAction = false;
                        for (int j = 0; j < m_InsertItems.Length; ++j)
                        {
                            // After the lid animation, every item image, including unused slots,
                            // is made fully transparent rather than deactivated.
                            m_InsertItems[j].color = new Color(1, 1, 1, 0);
                        }

                        if (null != CallBack)
                        {
                            CallBack();
                        }
                    });
                });                
            }
        }
    }
}
