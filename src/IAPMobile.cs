/*
 * Runs in-app purchases through Soomla and calls back the caller once the store reports the item
 * bought. Buy queues the id and callback before asking the store, and OnItemPurchased settles
 * matching queued entries. Awake must run before any Buy.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using System;

public class IAPMobile : MonoBehaviour
{
    public static IAPMobile instance;
    private List<IAPConvert> IAPConvertList=new List<IAPConvert>();

    private void Awake()
    {
        instance = this;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        SoomlaStore.Initialize(new StoreAssetImp());
        // GetInt returns 0 for an absent key, so this runs only on first launch and seeds "cur"
        // with 20.
        if (PlayerPrefs.GetInt("strted")==0)
        {
            PlayerPrefs.SetInt("strted", 1);
            PlayerPrefs.SetInt("cur", 20);
        }
    }

    public void OnRestoreTransactionsFinished(bool success)
    {
        Debug.Log("success " + success);
        
    }

    public void Buy(string id, Action action)
    {
            // Queued before BuyItem so the entry is already present if the purchase event fires
            // during that call.
            IAPConvertList.Add(new IAPConvert(id,action));
            StoreInventory.BuyItem(id);
    }


    public void restore()
    {
        SoomlaStore.RestoreTransactions();
    }



    private void OnItemPurchased(PurchasableVirtualItem virtualGood, string i)
    {
        // Walks backwards so removing an entry does not skip the next one. Every queued entry with
        // this id fires on one event.
        for (int i1 = IAPConvertList.Count-1; i1 >=0; i1--)
        {
            if (IAPConvertList[i1].Id==virtualGood.ItemId)
            {
                // Takes back one unit of the item that the store granted for the purchase.
                StoreInventory.TakeItem(IAPConvertList[i1].Id,1);
                IAPConvertList[i1].MyAction.Invoke();
                IAPConvertList.Remove(IAPConvertList[i1]);
            }
        }
    }

    private class IAPConvert
    {
        public String Id;
        public Action MyAction;

        public IAPConvert(string id, Action action)
        {
            Id = id;
            MyAction = action;
        }
    }
}
