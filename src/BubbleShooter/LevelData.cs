using SimpleJSON;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// One level as JSON: its number, moves, three-star score and the editor cells that hold a
    /// ball, saved to a local file or to the levels server.
    /// </summary>
    public class LevelData
    {
        public int Level;
        public int MovesMax;
        public int ScoreThree;
        public JSONClass Json;

        bool showInEditor;

        /// <summary>
        /// Builds the JSON from the editor grid; a failed local write throws.
        /// </summary>
        public void Save()
        {
            JSONArray cells = new JSONArray();
            foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
            {
                if (cell == null || cell.MainType == 0)
                {
                    continue;
                }
                JSONClass item = new JSONClass();
                item.Add("IndexX", new JSONData(cell.IndexX));
                item.Add("IndexY", new JSONData(cell.IndexY));
                item.Add("MainType", new JSONData(cell.MainType));
                item.Add("SubType", new JSONData(cell.SubType));
                cells.Add(item);
            }
            Json = new JSONClass();
            Json.Add("Level", new JSONData(Level));
            Json.Add("MovesMax", new JSONData(MovesMax));
            Json.Add("ScoreThree", new JSONData(ScoreThree));
            Json.Add("Cells", cells);

            if (LevelBuilderHandler.instance.FromWeb)
            {
                WebLevelsRequest.instance.SaveLevel(Json.ToString());
            }
            else
            {
                SaveAndReadFromFile.instance.WritingToFile(Level.ToString(), Json.ToString());
            }
        }

        /// <summary>
        /// Reads the level from its local file, or asks the levels server when the editor loads
        /// from the web; showInEditor paints it on the editor grid.
        /// </summary>
        public void Load(int level, bool showInEditor)
        {
            this.showInEditor = showInEditor;
            if (LevelBuilderHandler.instance.FromWeb)
            {
                WebLevelsRequest.instance.LoadLevel(level);
            }
            else
            {
                LoadWithString(SaveAndReadFromFile.ReadFile(level));
            }
        }

        public void LoadWithString(string text)
        {
            if (text == "null")
            {
                Debug.LogError("level " + Level + " was not found");
                return;
            }
            Json = JSONNode.Parse(text).AsObject;
            Level = Json["Level"].AsInt;
            MovesMax = Json["MovesMax"].AsInt;
            ScoreThree = Json["ScoreThree"].AsInt;
            if (!showInEditor)
            {
                return;
            }
            foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
            {
                if (cell != null)
                {
                    cell.SetMainType(0);
                }
            }
            JSONArray cells = Json["Cells"].AsArray;
            for (int i = 0; i < cells.Count; i++)
            {
                LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[cells[i]["IndexX"].AsInt][cells[i]["IndexY"].AsInt];
                cell.SetMainType(cells[i]["MainType"].AsInt);
                cell.SetSubType(cells[i]["SubType"].AsInt);
            }
            LevelBuilderHandler.instance.isConnected = LevelBuilderGrid.instance.SearchUnconnectedBalls() == 1;
        }
    }
}
