/*
 * Drives one level button on the map. SetLevel fills in the number, ball sprite, lock state, coin
 * and next-level marker, based on MapPositioner.instance.MaxLevel. SetStarsCount shows the stars
 * saved in PlayerPrefs. While the button is enabled, two endless coroutines bob the coin and pulse
 * the marker. A click opens StartGamePanel unless a panel is open or the map is being dragged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelButton : MonoBehaviour {

    public int LevelId;
    public Text LevelNumber;
    public Button ButtonImage;
    public Image[] Stars;
    public Color UnusedStar;
    public int StarsCount;
    public Transform coin;
    public Image ImageIndication;
    void OnEnable()
    {
        // Unity stops coroutines when the object is deactivated, so each enable starts exactly one
        // fresh pair.
        StartCoroutine(MoveCoin());
        StartCoroutine(MoveIndication());
    }
    
    public void SetLevel(int levelId)
    {
        // Only levels 1 to 150 are shown, but the fields below are still set for other values.
        if (levelId <= 0 || levelId > 150)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
        
        LevelId = levelId;
        LevelNumber.text = levelId.ToString();
        // levelId / 10 is integer division, so the ceiling changes nothing, and the result cycles
        // over Balls.Length - 2 sprites starting at index 1. With 8 sprites, level 75 gives 7 % 6
        // = 1, so index 2, and levels 1 to 9 give index 1.
        int index = Mathf.CeilToInt((levelId / 10)) % (ReferanceHandler.instance.Balls.Length - 2);
        index = index < 0 ? 0 : index + 1;
        ButtonImage.image.sprite = ReferanceHandler.instance.Balls[index];
        
        // Levels up to one past the highest finished level are playable.
        ButtonImage.interactable = levelId <= MapPositioner.instance.MaxLevel + 1;
        // The coin shows on every third level not yet passed.
        coin.gameObject.SetActive(LevelId % 3 == 0 && levelId > MapPositioner.instance.MaxLevel);
        ImageIndication.gameObject.SetActive(levelId == MapPositioner.instance.MaxLevel + 1);
        
        SetStarsCount();
    }
    
    void SetStarsCount()
    {
        StarsCount = 0;
        if (LevelId <= MapPositioner.instance.MaxLevel + 1 && LevelId > 0)
        {
            // GetInt returns 0 for a level with no saved key.
            StarsCount = PlayerPrefs.GetInt("lsta" + LevelId.ToString());
        }
        
        
        for (int i = 0; i < Stars.Length; i++)
        {
            // Stars are hidden on locked levels. The first StarsCount use the filled sprite and
            // the rest use the tinted one.
            Stars[i].gameObject.SetActive(LevelId <= MapPositioner.instance.MaxLevel + 1);
            if (i < StarsCount)
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[0];
                Stars[i].color = Color.white;
            }
            else
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[1];
                Stars[i].color = UnusedStar;
            }
        }
    }

    public void OnLevelClick()
    {
        if (PanelController.instance.CurrentlyIn != null || MapDrag.instance.IsDragging)
        {
            return;
        }
        Audio.instance.playSound("Click");
        StartGamePanel.instance.SetAsLevel(this);
    }
    
    IEnumerator MoveCoin()
    {
        Vector3 topPos = new Vector3(0,130,0);
        Vector3 bottomPos = new Vector3(0,100,0);
    
        float startTime = Time.time;
        float normalize = 0;
        float speed = 1;
        
        // Random.Range with ints excludes the upper bound, so the coin starts between 100 and 129.
        coin.localPosition = new Vector3(0,UnityEngine.Random.Range(100,130),0);

        while (true)
        {
            normalize = 0;
            // The first rise starts from the random height, so the coins keep their phase.
            startTime = Time.time - (coin.localPosition.y - bottomPos.y) / 30 * speed;
            // speed is the number of seconds per half cycle. A start height of 115 pushes
            // startTime back 0.5 s, so the first rise begins halfway.
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1 ? 1 : normalize;
                coin.localPosition = Vector3.Lerp(bottomPos, topPos, normalize);
                yield return true;
            }
            normalize = 0;
            startTime = Time.time;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1 ? 1 : normalize;
                coin.localPosition = Vector3.Lerp(topPos, bottomPos, normalize);
                yield return true;
            }
        }
    }
    
    IEnumerator MoveIndication()
    {
        Vector3 startScale = Vector3.one;
        Vector3 endScale = Vector3.one * 2;
    
        float startTime = Time.time;
        float normalize = 0;
        float speed = 1;

        Color color = ImageIndication.color;
        color.a = 1;
        Color alpha = color;
        alpha.a = 0f;

        while (true)
        {
            normalize = 0;
            startTime = Time.time;
            // Alpha is reset to opaque at the start of each pulse.
            ImageIndication.color = color;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1 ? 1 : normalize;
                ImageIndication.transform.localScale = Vector3.Lerp(startScale, endScale, normalize);
                
                if (normalize > 0.5f)
                {
                    // Color.Lerp clamps its factor, so the negative values between 0.5 and 0.8
                    // keep full alpha, and the fade to clear runs from 0.8 to 1.
                    ImageIndication.color = Color.Lerp(color, alpha, (normalize - 0.8f) * 5);
                }
                yield return true;
            }
        }
    }
}
