// Stand-ins for the ad, cross-promotion feed and analytics services: nothing is fetched or sent.
// The scene gives CrossPromotion its texture and package; ads and events are printed.
using System;
using UnityEngine;

public static class AdsManager
{
    public static void CheckShowAdMap()
    {
        if (CrossPromotion.instance != null && CrossPromotion.instance.RecivedTexture != null)
        {
            CrossPromotionAd.instance.Show();
        }
    }

    public static void ShowInterstetial(bool inGame)
    {
        Console.WriteLine("[Ad] interstitial shown");
    }
}

public class CrossPromotion : MonoBehaviour
{
    public static CrossPromotion instance;
    public Texture2D RecivedTexture;
    public string RecivedPackageId;

    void Awake()
    {
        instance = this;
    }

    public string GetLinkToOpen()
    {
        return "https://play.google.com/store/apps/details?id=" + RecivedPackageId;
    }
}

public class AnalyticsHandler
{
    public static readonly AnalyticsHandler instance = new AnalyticsHandler();

    public void ClickedCP(string packageId)
    {
        Console.WriteLine("[Analytics] cross-promotion clicked: " + packageId);
    }
}
