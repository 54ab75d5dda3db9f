/*
 * Element record that carries one stored item in m_StorageItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageItemInfo : ElementInfo
{
    public ItemInfo m_StorageItem = null;
}
