/*
 * Makes a button buy the first store good and hides the button when a market purchase is reported.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

[RequireComponent(typeof(UIButton))]
public class UnlockBtn : MonoBehaviour
{
    void Start()
    {
        StoreEvents.OnMarketPurchase += OnPurchase;
        UIButton button = GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, delegate()
        {
            StoreInventory.BuyItem(MenuManager.Goods[0].ItemId);
        }); 
    }

    /// <summary>
    /// The arguments are not read, so any reported market purchase hides this button.
    /// </summary>
    void OnPurchase(PurchasableVirtualItem arg1, string arg2, Dictionary<string, string> arg3)
    {
        gameObject.SetActive(false);
    }
}
