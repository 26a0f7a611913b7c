/*
 * Runs the level editor's load, save, play and bot-test actions. On scene start, it turns the
 * results of a finished bot run into a move limit and a three-star score for the level. The level
 * sits in the static Data, which the load actions replace and the save actions fill with the
 * number typed in the level field. Saving is refused unless isConnected, which
 * SetCellMainTypeOnClick recomputes from LevelBuilderGrid. Static UserId and the GameHandler
 * fields carry the level and player between this scene and the game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace BubbleShooter{
public class LevelBuilderHandler : MonoBehaviour {

    public static LevelBuilderHandler instance;
    
    public bool FromWeb;
    public InputField UserInputField;
    public InputField LevelInputField;
    public InputField WebLevelInputField;
    
    /// <summary>
    /// Static, so the value survives loading the game scene and coming back.
    /// </summary>
    public static int UserId;
    
    
    public static LevelData Data;
    
    public GameObject SaveBlocker;
    
    public bool JumpLevels;
    
    void Awake()
    {
        FromWeb = false;
        Data = null;
        GameHandler.Editor = true;
        instance = this;
    }
    
    void Start()
    {
        EvaluateBotPreformance();
    }

    /// <summary>
    /// With no bot results, reloads the current level only if both a level and a user were
    /// recorded, then stops. Otherwise it takes the fewest moves and the score range over all runs,
    /// loads the current level, and saves the derived limits into it.
    /// </summary>
    void EvaluateBotPreformance()
    {
        bool active = true;
        if (BotHandler.BotMoves == null)
        {
            active = false;
        }
        else if (BotHandler.BotMoves.Count == 0)
        {
            active = false;
        }

        if (!active)
        {
            if (GameHandler.CurrentLevel > 0 && UserId > 0)
            {
                LevelInputField.text = GameHandler.CurrentLevel.ToString();
                UserInputField.text = UserId.ToString();
                OnClickLoad();
            }
            return;
        }
        
        
        
        int minMoveVal = int.MaxValue;
        int maxMoveVal = int.MinValue;
        
        int maxScoreVal = int.MinValue;
        int minScoreVal = int.MaxValue;
        for (int i = 0; i < BotHandler.BotMoves.Count; i++)
        {
            if (BotHandler.BotMoves[i] < minMoveVal)
            {
                minMoveVal = BotHandler.BotMoves[i];
            }
            if (BotHandler.BotMoves[i] > maxMoveVal)
            {
                maxMoveVal = BotHandler.BotMoves[i];
            }
            // BotScores is read at the same index, so it must have at least as many entries as
            // BotMoves.
            if (BotHandler.BotScores[i] > maxScoreVal)
            {
                maxScoreVal = BotHandler.BotScores[i];
            }
            if (BotHandler.BotScores[i] < minScoreVal)
            {
                minScoreVal = BotHandler.BotScores[i];
            }
        }

        // Integer division rounds the fewest moves down to a multiple of 5, then 10 is added: 23
        // gives 30.
        int moves = 5 * (minMoveVal / 5) + 10;
        // Sits 20% of the score range below the best score: a max of 1000 and a min of 500 give
        // 900.
        int scoreThird = (int)(maxScoreVal - ((maxScoreVal - minScoreVal) * 0.2f));
        
        Debug.Log(moves + "    " + scoreThird);
        
        LevelInputField.text = GameHandler.CurrentLevel.ToString();
        UserInputField.text = UserId.ToString();
        OnClickLoad();
        
        // Set after OnClickLoad, because that call replaces Data with a new LevelData.
        Data.ScoreThree = scoreThird;
        Data.MovesMax = moves;
        DelaySave();
    }
    
    /// <summary>
    /// While Save throws, SaveBlocker stays shown and the save is retried every half second. Invoke
    /// finds the method by its name, so renaming it breaks the retry. With JumpLevels on, a
    /// successful save loads the next level and starts a bot test on it.
    /// </summary>
    void DelaySave()
    {
        try
        {
            Data.Save();
            SaveBlocker.SetActive(false);
            if (JumpLevels)
            {
                LevelInputField.text = (GameHandler.CurrentLevel + 1).ToString();
                OnClickLoad();
                BotTestOnclick();
            }
        }
        catch
        {
            SaveBlocker.SetActive(true);
            Invoke("DelaySave", 0.5f);
        }
        
        
    }
    
    public void SetCellMainTypeOnClick(int index)
    {
        for (int i = 0; i < LevelBuilderMouseInput.instance.SelectedCells.Count; i++)
        {
            LevelBuilderMouseInput.instance.SelectedCells[i].SetMainType(index);
        }
        
        Debug.Log(LevelBuilderGrid.instance.SearchUnconnectedBalls());
        // True only when the filled cells form a single group reaching row 1. isConnected starts
        // false, so saving is refused until a main type has been set in this scene.
        isConnected = LevelBuilderGrid.instance.SearchUnconnectedBalls() == 1;
    }
    
    public void SetCellSubTypeOnClick(int index)
    {
        for (int i = 0; i < LevelBuilderMouseInput.instance.SelectedCells.Count; i++)
        {
            LevelBuilderMouseInput.instance.SelectedCells[i].SetSubType(index);
        }
    }
    
    public bool isConnected;
    
    public void OnClickSave()
    {
        if (!isConnected)
        {
            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
            SaveAndReadFromFile.instance.MessegeDisplayText.text = "the balls are seperated and not all of them are connected to the top row";
            return;
        }
        
        // An empty field is logged and nothing is saved.
        if (LevelInputField.text.Length == 0)
        {
            UnityEngine.Debug.LogError("no level input");
            return;
        }
        
        // A loaded level keeps its moves and three-star score.
        Data = Data ?? new LevelData();
        
        // int.Parse throws on text that is not a whole number.
        Data.Level = int.Parse(LevelInputField.text);
        
        Data.Save();
    }
    
    public void OnClickSaveLocal()
    {
        // Same as OnClickSave, except that FromWeb is cleared first.
        FromWeb = false;
        if (!isConnected)
        {
            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
            SaveAndReadFromFile.instance.MessegeDisplayText.text = "the balls are seperated and not all of them are connected to the top row";
            return;
        }
        
        if (LevelInputField.text.Length == 0)
        {
            UnityEngine.Debug.LogError("no level input");
            return;
        }
        
        Data = Data ?? new LevelData();
        
        Data.Level = int.Parse(LevelInputField.text);

        Data.Save();
    }
    
    public void OnClickLoad()
    {
        FromWeb = false;
        if (LevelInputField.text.Length == 0)
        {
            UnityEngine.Debug.LogError("no level input");
            return;
        }
        
        // A new LevelData discards anything loaded or edited before.
        Data = new LevelData();
        
        Data.Level = int.Parse(LevelInputField.text);
        
        Data.Load(Data.Level, true);
    }
    
    public void OnClickLoadWeb()
    {
        // Set before the field check, so it stays true even when nothing gets loaded.
        FromWeb = true;
        if (WebLevelInputField.text.Length == 0)
        {
            UnityEngine.Debug.LogError("no level input");
            return;
        }
        
        Data = new LevelData();
        
        Data.Level = int.Parse(WebLevelInputField.text);
        
        Data.Load(Data.Level, true);
    }
    
    public void PlayOnclick()
    {
        if (Data != null && Data.Json != null)
        {
            UserId =  int.Parse(UserInputField.text);
            GameHandler.BotTest = false;
            GameHandler.CurrentLevelData = Data.Json.ToString();
            // The level number comes from LevelInputField, even when the level was loaded through
            // the web field.
            GameHandler.CurrentLevel = int.Parse(LevelInputField.text);
            SceneManager.LoadScene("GameBbl");
        }
        else
        {
            UnityEngine.Debug.LogError("Level is null");
        }
    }
    
    public void BotTestOnclick()
    {
        if (Data != null && Data.Json != null)
        {
            UserId =  int.Parse(UserInputField.text);
            GameHandler.BotTest = true;
            GameHandler.CurrentLevelData = Data.Json.ToString();
            GameHandler.CurrentLevel = int.Parse(LevelInputField.text);
            // Emptied before the scene loads. A nonempty BotMoves when this scene's Start runs is
            // what EvaluateBotPreformance treats as bot results.
            BotHandler.BotMoves = new List<int>();
            BotHandler.BotScores = new List<int>();
            SceneManager.LoadScene("GameBbl");
        }
        else
        {
            UnityEngine.Debug.LogError("Level is null");
        }
    }

}
}
