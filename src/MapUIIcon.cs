/*
 * Map widget showing a single icon sprite with an optional click handler. SetIcon calls
 * ClearButtonUIEvent before adding the new handler; IconSpriteName reports the name of the sprite
 * shown, or null when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

[MapUI(Type = typeof(MapUIIcon), PrefabPath = "MapUIIcon", Order = 100)]
public class MapUIIcon : MapUIBehaviour
{
    [Header("[MapUIIcon]")]
    public Image imgIcon;

    public string IconSpriteName
    {
        get
        {
            if (null == imgIcon.sprite)
            {
                return null;
            }

            return imgIcon.sprite.name;
        }
    }

    public void SetIcon(Sprite sprite, UIEventDelegate onButtonUIEvent = null)
    {
        ClearButtonUIEvent();
        imgIcon.sprite = sprite;

        if (onButtonUIEvent != null)
        {
            m_OnButtonUIEvent += onButtonUIEvent;
        }
    }
}
