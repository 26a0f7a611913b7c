/*
 * Static access point, set in Awake, that passes each purchase request and its callback on to
 * IAPMobile.instance.
 */
using System;
using Soomla.Store;
using UnityEngine;

public class IAPController : MonoBehaviour
{
    public static IAPController instance;

    private void Awake()
    {
        instance = this;
    }

    public void BuyIAP(string id, Action action)
    {
        IAPMobile.instance.Buy(id, action);
    }
}
