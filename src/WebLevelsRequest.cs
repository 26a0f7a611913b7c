using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;
using BubbleShooter;
/// <summary>
/// Sends editor levels to the server and fetches them back, keyed by the user ID and level number
/// fields.
/// </summary>
public class WebLevelsRequest : MonoBehaviour
{
    const string urlBase = "http://levels.example/Bbl/GetSet/";
    public static WebLevelsRequest instance;
    public Text WebWaitText;
    void Awake()
    {
        instance = this;
    }

    public void SaveLevel(string data)
    {
        string userID = LevelBuilderHandler.instance.UserInputField.text;
        string levelNum = LevelBuilderHandler.instance.LevelInputField.text;
        string url = urlBase + "add_lvl.php";
        WWWForm form = new WWWForm();
        form.AddField("ID", userID);
        form.AddField("LVL", levelNum);
        form.AddField("DATA", data);

        WWW www = new WWW(url, form);
        // The request starts before the wait message shows; ServerCall hides it only after the
        // response arrives.
        StartCoroutine(ServerCall(www,false));

        WebWaitText.text = "saving level " + levelNum + " with user id of " + userID;
        WebWaitText.transform.parent.gameObject.SetActive(true);
    }
    
    public void LoadLevel(int levelInt)
    {
        string userID = LevelBuilderHandler.instance.UserInputField.text;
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
        yield return www; 
        WebWaitText.transform.parent.gameObject.SetActive(false);
        // An error whose response body contains "error" is not shown as a failure here; it goes to
        // the else branch.
        if (!string.IsNullOrEmpty(www.error) && !www.text.Contains("error"))
        {
            Debug.LogError(www.error);
            SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
            SaveAndReadFromFile.instance.MessegeDisplayText.text = "Error : " + www.error;
        }
        else
        {
            if (load)
            {
                
                // Expects a JSON array whose first object has a DATA field; an empty array or a
                // missing field is not handled.
                JSONArray arr = JSONNode.Parse(www.text).AsArray;
                JSONClass cls = (JSONClass)arr[0].AsObject;
                // ToString on a JSON string wraps it in quotes, so every quote is stripped before
                // loading.
                LevelBuilderHandler.Data.LoadWithString(cls["DATA"].ToString().Replace("\"",string.Empty));
            }
            else
            {
                SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.SetActive(true);
                // After a save, the raw server reply is shown as the message.
                SaveAndReadFromFile.instance.MessegeDisplayText.text = www.text;
            }
        }
    }
    
}
