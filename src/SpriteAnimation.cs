/*
 * Flips through SpriteAni on whichever of the Image and SpriteRenderer are set, one frame every
 * fSpeed seconds. Index restarts at 0 on enable. The SetInfo callback fires when Index reaches
 * CallBackInvokeIndex, or, if that is -1, when a once-only run wraps, which also deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    [Header("[Target Componenet]")]
    public Image image;
    public SpriteRenderer spriteRenderer;
    [Header("[Option]")]
    public bool isOnce;
    public float fSpeed;

    [Header("[Sources]")]
    public Sprite[] SpriteAni;

    float fFrame;
    int Index;

    UnityEngine.Events.UnityAction m_CallBack;

    public int CallBackInvokeIndex = -1;

    private void OnEnable()
    {
        Index = 0;
    }

    public void SetInfo(UnityEngine.Events.UnityAction CallBack)
    {
        m_CallBack = null;
        m_CallBack = CallBack;
    }

    void Update()
    {
        fFrame += Time.deltaTime;
        if (fFrame >= fSpeed)
        {
            // Time past fSpeed is dropped, not carried into the next frame.
            fFrame = 0;
            Index++;

            // This runs before wrapping, so a CallBackInvokeIndex equal to SpriteAni.Length still
            // fires.
            if ((-1 != CallBackInvokeIndex) && (CallBackInvokeIndex == Index))
            {
                if (null != m_CallBack)
                {
                    m_CallBack.Invoke();
                }
            }


            if (Index >= SpriteAni.Length)
            {
                // The reset means sprite 0 is assigned below even when the object has just been
                // deactivated.
                Index = 0;
                if (isOnce)
                {
                    if ((null != m_CallBack) && (-1 == CallBackInvokeIndex))
                    {
                        m_CallBack.Invoke();
                    }
                    gameObject.SetActive(false);
                }

            }

            if (null != image)
            {
                image.sprite = SpriteAni[Index];
            }
            if (null != spriteRenderer)
            {
                spriteRenderer.sprite = SpriteAni[Index];
            }
        }
    }
}
