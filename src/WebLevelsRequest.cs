/*
 * Saves and loads level-builder levels through a web service. SaveLevel posts the user id, level
 * number and level data, and LoadLevel posts the user id and level number. Both start the
 * ServerCall coroutine and show a waiting text. When the request ends, ServerCall hides that text
 * and reports any error in the shared message box. Otherwise it shows the server's reply for a
 * save, or parses the JSON reply and hands its DATA field to LevelBuilderHandler.Data for a load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;
using BubbleShooter;
public class WebLevelsRequest : MonoBehaviour
{
    const string urlBase = "http://levels.example/Bbl/GetSet/";
    public static WebLevelsRequest instance;
    public Text WebWaitText;
    void Awake()
    {
        // Set in Awake so other scripts can reach this object through instance from their Start
        // methods onward.
        instance = this;
    }

    public void SaveLevel(string data)
    {
        // Both values are sent exactly as typed in the builder's input fields.
        string userID = LevelBuilderHandler.instance.UserInputField.text;
        string levelNum = LevelBuilderHandler.instance.LevelInputField.text;
        string url = urlBase + "add_lvl.php";
        WWWForm form = new WWWForm();
        form.AddField("ID", userID);
        form.AddField("LVL", levelNum);
        form.AddField("DATA", data);

        WWW www = new WWW(url, form);
        // StartCoroutine runs ServerCall up to its first yield at once, so the wait panel is shown
        // below and is hidden only after the download ends.
        StartCoroutine(ServerCall(www,false));

        WebWaitText.text = "saving level " + levelNum + " with user id of " + userID;
        WebWaitText.transform.parent.gameObject.SetActive(true);
    }
    
    public void LoadLevel(int levelInt)
    {
        string userID = LevelBuilderHandler.instance.UserInputField.text;
        // The level number comes from the argument here, not from the level input field as in
        // SaveLevel.
        string levelNum = levelInt.ToString();
        string url = urlBase + "get_level.php";
        WWWForm form = new WWWForm();
        form.AddField("ID", userID);
        form.AddField("LVL", levelNum);
        WWW www = new WWW(url, form);
        StartCoroutine(ServerCall(www, true));

        WebWaitText.text = "loading level " + levelNum + " with user id of " + userID;
        WebWaitText.transform.parent.gameObject.SetActive(true);
    }
    IEnumerator ServerCall(WWW www,bool load)
    {
        // Resumes only after the request has finished or failed.
        yield return www; 
        WebWaitText.transform.parent.gameObject.SetActive(false);
        // A non-empty error string means the request failed.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
            SaveAndReadFromFile.instance.MessegeDisplayText.text = "Error : " + www.error;
        }
        else
        {
            if (load)
            {
                
                // Expects a JSON array whose first object has a DATA field; a reply that is not an
                // array, or an empty one, means the level was not found.
                JSONNode reply = JSONNode.Parse(www.text);
                JSONArray arr = reply == null ? null : reply.AsArray;
                if (arr == null || arr.Count == 0)
                {
                    SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                    // The message names the level held in LevelBuilderHandler.Data.
                    SaveAndReadFromFile.instance.MessegeDisplayText.text = "level " + LevelBuilderHandler.Data.Level + " was not found";
                    // Ends the coroutine without loading anything.
                    yield break;
                }
                JSONClass cls = arr[0].AsObject;
                // Value is the stored text itself, unescaped.
                LevelBuilderHandler.Data.LoadWithString(cls["DATA"].Value);
            }
            else
            {
                SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                // For a save, the raw reply body is shown as the message.
                SaveAndReadFromFile.instance.MessegeDisplayText.text = www.text;
            }
        }
    }
    
}
