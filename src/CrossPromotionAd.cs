/*
 * Shows a cross-promotion banner from a texture held by CrossPromotion, logs clicks through
 * AnalyticsHandler and opens the link it returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionAd : MonoBehaviour {

    public static CrossPromotionAd instance;
    public Image img;
    public bool inGame = false;

    private void Awake()
    {
        // Registered as the static instance, then hidden until Show activates it.
        instance = this;
        gameObject.SetActive(false);
        if (!inGame)
        {
            AdsManager.CheckShowAdMap();
        }
    }


    public void Show() {
        Texture2D tex = CrossPromotion.instance.RecivedTexture;
        // The whole texture becomes the sprite, pivoted at its bottom-left corner.
        Rect myRect = new Rect(0, 0, tex.width, tex.height);
        Vector2 pivot = new Vector2(0, 0);
        Sprite s = Sprite.Create(tex, myRect, pivot);

        img.sprite = s;
        gameObject.SetActive(true);
    }

    public void OnClick() {
        AnalyticsHandler.instance.ClickedCP(CrossPromotion.instance.RecivedPackageId);
        Application.OpenURL(CrossPromotion.instance.GetLinkToOpen());
    }

    public void OnClickExit() {
        gameObject.SetActive(false);
    }

}
