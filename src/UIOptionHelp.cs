/*
 * Shows a paged help window for one of five topics. SetData picks the topic's sprite array by
 * index and grows a pool of page objects from a prefab until there is one per sprite. It then
 * hides the surplus pages and fills each visible page with its sprite and localized text. Pages
 * are kept across calls and reused, so the pool only ever grows.
 */
using System;
using System.Collections.Generic;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

[UIAttribute(Type = typeof(UIOptionHelp), UniqueID = "UIOptionHelp", PrefabPath = "Depth2/UIOption/UIOptionHelp", IsMovable = true)]
public class UIOptionHelp : UIBehaviour
{
    public Text txtTitle = null;
    public PagedRect pagedRect = null;
    public RectTransform rtPageParent = null;
    public GameObject goPagePrefab = null;

    [Header("[Delivery]")]
    public Sprite[] arrDelivery = null;
    [Header("[Airfield]")]
    public Sprite[] arrAirfield = null;
    [Header("[Reputation]")]
    public Sprite[] arrReputation = null;
    [Header("[Bank]")]
    public Sprite[] arrBank = null;
    [Header("[Battle]")]
    public Sprite[] arrBattle = null;

    /// <summary>
    /// Pool of instantiated pages reused across SetData calls; entries are never removed, only
    /// hidden.
    /// </summary>
    private List<GameObject> ltPageObject = new List<GameObject>();

    public void SetData(int index)
    {
        // Moves the pager to page 1 before the page set is rebuilt for the new topic.
        pagedRect.SetCurrentPage(1, true);
        txtTitle.text = Localize.GetValue("OPTION_HELP_TITLE_{0}", index);

        Sprite[] arrPageSprite = null;
        // Index 0 to 4 maps to Delivery, Airfield, Reputation, Bank and Battle; the same index
        // also keys the title and page texts.
        switch (index)
        {
            case 0: arrPageSprite = arrDelivery; break;
            case 1: arrPageSprite = arrAirfield; break;
            case 2: arrPageSprite = arrReputation; break;
            case 3: arrPageSprite = arrBank; break;
            case 4: arrPageSprite = arrBattle; break;
        }

        int count = arrPageSprite.Length;
        if (count > ltPageObject.Count)
        {
            GameObject goPage = null;
            // Only the shortfall is instantiated: with 3 pooled pages and a 5-sprite topic,
            // addCount is 2.
            int addCount = count - ltPageObject.Count;
            for (int i = 0; i < addCount; ++i)
            {
                goPage = GameObject.Instantiate(goPagePrefab);
                UIHelper.SetParent(goPage, rtPageParent);
                ltPageObject.Add(goPage);
            }
        }

        for (int i = 0; i < ltPageObject.Count; ++i)
        {
            ltPageObject[i].SetActive(i < count);
        }

        Image imgSprite = null;
        Text txtText = null;
        for (int i = 0; i < ltPageObject.Count; ++i)
        {
            // Pooled pages past this topic's sprite count stay hidden; with 5 pooled and 3
            // sprites, pages 3 and 4 are skipped.
            if (i >= count)
            {
                ltPageObject[i].SetActive(false);
                continue;
            }

            imgSprite = ltPageObject[i].GetComponentInChildren<Image>();
            imgSprite.sprite = arrPageSprite[i];
            txtText = ltPageObject[i].GetComponentInChildren<Text>();
            // The text key takes both topic index and page position, so page i pairs with sprite
            // i.
            txtText.text = Localize.GetValue("OPTION_HELP_{0}_{1}", index, i);
            ltPageObject[i].SetActive(true);
        }
    }
}
