/*
 * Pairs a slot index with a factory box and moves the box so its sibling order matches that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFactorySlot
{
    public UIFactoryBox Box;
    public int SlotIndex;

    public UIFactorySlot(int slotIndex, UIFactoryBox box)
    {
        SlotIndex = slotIndex;
        Box = box;
        box.transform.SetSiblingIndex(SlotIndex);
    }

    /// <summary>
    /// True only when no box is attached.
    /// </summary>
    public bool IsEmptyBox{ get{ return null == Box; } }
}
