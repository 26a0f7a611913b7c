/*
 * Loads level JSON text from Resources by level number and writes level JSON under the project's
 * Resources/Json folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveAndReadFromFile : MonoBehaviour {
    public Text MessegeDisplayText;
    public static SaveAndReadFromFile instance;
    List<SimpleJSON.JSONClass> jsons = new List<SimpleJSON.JSONClass>();

    private void Awake()
    {
        instance = this;
    }

    public static string ReadFile(int wantedLevel)
    {
        try
        {
            TextAsset textToRead = Resources.Load("Json/level" + wantedLevel) as TextAsset;
                

            // A missing asset or any exception returns the literal string "null", not a null
            // reference.
            if(textToRead == null)
                return "null";

            return textToRead.text;
        }
        catch
        {
            return "null";
        }
    }

    public void WritingToFile(string level, string json)
    {
        // For level "3" this writes Resources/Json/level3.txt, which ReadFile(3) loads as
        // "Json/level3".
        string FileName = "level" + level + ".txt";

        string path = Application.dataPath + "/Resources/Json/";
        System.IO.Directory.CreateDirectory(path);
        System.IO.File.WriteAllText(path + FileName, json);
    }
}
