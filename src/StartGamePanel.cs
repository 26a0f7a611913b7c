/*
 * Shows the start panel for a chosen level and launches that level. SetAsLevel stores the level,
 * fills the level and top-score texts, hides every star and then shows the panel. When the entry
 * transition finishes, OnFinishEnter pops in as many stars as the level earned. PlayLevel loads
 * the level's data into GameHandler and switches scene.
 */
using UnityEngine;
using System.Collections;
using BubbleShooter;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class StartGamePanel : MenuPanel
{
    public static StartGamePanel instance;
    public Transform[] Stars;
    public Text LevelText;
    public Text TopScoreText;
    private int currentLevel, starsCount;

    /// <summary>
    /// Registers the static instance, then hides the panel so it appears only when SetAsLevel calls
    /// Show.
    /// </summary>
    void Start()
    {
        OnCreate();
        this.gameObject.SetActive(false);
    }

    public override void OnCreate()
    {
        instance = this;
        base.OnCreate();
    }

    public void SetAsLevel(LevelButton level)
    {
        this.currentLevel = level.LevelId;
        LevelText.text = "Level " + level.LevelId.ToString();
        // Reads the score saved in PlayerPrefs under a key made of the prefix plus the level id;
        // GetInt gives 0 when nothing was saved.
        TopScoreText.text = "Top Score : " + PlayerPrefs.GetInt("lsco" + level.LevelId.ToString()).ToString();
        starsCount = level.StarsCount;
        for (int i = 0; i < Stars.Length; i++)
        {
            // Every star starts at zero scale, so stars past the earned count stay hidden after
            // the animation.
            Stars[i].localScale = Vector3.zero;
        }
        Show();
    }

    public override void OnFinishEnter()
    {
        StartCoroutine(AnimateStars(starsCount));
    }

    public void PlayOnClick()
    {
        // Clicks are ignored while the panel is still moving.
        if (IsMoving) return;
        Audio.instance.playSound("Click");
        PlayLevel(currentLevel);
    }

    /// <summary>
    /// GameHandler state is set before LoadScene so the new scene can read the level data and
    /// number.
    /// </summary>
    public static void PlayLevel(int level)
    {
        GameHandler.BotTest = false;
        GameHandler.CurrentLevelData = SaveAndReadFromFile.ReadFile(level);
        GameHandler.CurrentLevel = level;
        SceneManager.LoadScene("GameBbl");
    }

    IEnumerator AnimateStars(int stars)
    {
        float speedSlow = 0.15f;
        Vector3 startScale = Vector3.one * 0.2f;
        Vector3 midScale = Vector3.one * 1.1f;
        Vector3 endScale = Vector3.one;
        float speedA = speedSlow;
        for (int i = 0; i < Stars.Length; i++)
        {
            // Only the first stars entries animate; with stars = 2, indices 0 and 1 grow and the
            // rest are skipped.
            if (i > stars - 1) continue;

            //first half scale
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                // Each half lasts speedA = 0.15 s, so a star jumps to 0.2, overshoots to 1.1, then
                // settles at 1 in about 0.3 s before the next star starts.
                normalize = ((Time.time - startTime) / speedA);
                normalize = normalize > 1 ? 1 : normalize;
                Stars[i].localScale = Vector3.Lerp(startScale, midScale, normalize);
                yield return null;
            }
            //second half scale
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = ((Time.time - startTime) / speedA);
                normalize = normalize > 1 ? 1 : normalize;
                Stars[i].localScale = Vector3.Lerp(midScale, endScale, normalize);
                yield return null;
            }
        }
    }
}
