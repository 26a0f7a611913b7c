/*
 * Builds a hex grid of cells in 10 columns x and 50 rows y, and gives each cell its local position
 * and its hex neighbours. It then fills cells with balls read from the level's JSON by cloning the
 * shared ball prefab. The last GameGrid to wake becomes instance. Create appends its ten columns
 * to AllCells, which starts empty.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The game's ball grid, in the editor's hex layout of 10 columns by 50 rows; keeps count of
    /// the colors on it.
    /// </summary>
    public class GameGrid : MonoBehaviour
    {
        public static GameGrid instance;

        public Transform BallsParent;
        public float BallRadius;

        public Dictionary<int, int> ColorsCount = new Dictionary<int, int>();
        public Dictionary<int, int> ColorsCountPermenent = new Dictionary<int, int>();

        /// <summary>
        /// Indexed [x][y] like LevelBuilderGrid.AllCellsDic; null where no cell exists.
        /// </summary>
        public List<List<GridBallCell>> AllCells = new List<List<GridBallCell>>();

        void Awake()
        {
            instance = this;
        }

        public void Create(LevelData data)
        {
            int sizeX = 10;
            int sizeY = 50;
            for (int x = 0; x < sizeX; x++)
            {
                AllCells.Add(new List<GridBallCell>());
                for (int y = 0; y < sizeY; y++)
                {
                    // Same slots as the editor: no row 0, and odd rows have no column 0.
                    AllCells[x].Add((y % 2 == 1 && x == 0) || y == 0 ? null : new GridBallCell());
                    if (AllCells[x][y] != null)
                    {
                        // Even rows shift half a radius right, and the whole grid is centred on x
                        // 0: with radius 0.9, cell x 0 on row 2 sits at 0.45 - 4.5 = -4.05, and
                        // cell x 1 on row 1 at 0.9 - 4.5 = -3.6.
                        float posX = ((y % 2) == 0 ? (BallRadius * 0.5f) : 0f) + BallRadius * x - (BallRadius * sizeX * 0.5f);
                        // Rows step down by 0.85 of the radius, so with 0.9 each row is 0.765
                        // lower than the one above.
                        AllCells[x][y].LocalPositionInParent = new Vector3(posX, -(BallRadius * 0.85f * y), 0f);
                    }
                }
            }
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (AllCells[x][y] != null)
                    {
                        SetNeighbors(AllCells[x][y], x, y);
                    }
                }
            }

            // Without JSON the grid keeps its cells and neighbours but holds no balls.
            if (data.Json == null)
            {
                return;
            }
            JSONArray cells = data.Json["Cells"].AsArray;
            for (int i = 0; i < cells.Count; i++)
            {
                // Each JSON entry names its slot by IndexX and IndexY and its kind by MainType and
                // SubType, which SetTypes applies with false as its third argument.
                GridBallCell cell = AllCells[cells[i]["IndexX"].AsInt][cells[i]["IndexY"].AsInt];
                GameObject clone = Instantiate(ReferanceHandler.instance.BallPrefab);
                clone.transform.SetParent(BallsParent, false);
                clone.transform.localPosition = cell.LocalPositionInParent;
                // Scale is multiplied by BallRadius over the sprite's world width, so the ball
                // ends BallRadius wide: a sprite 1.8 units wide at radius 0.9 is halved.
                clone.transform.localScale = clone.transform.localScale * (BallRadius / clone.GetComponent<SpriteRenderer>().bounds.size.x);
                // The clone is activated only after it is parented, positioned and scaled, since
                // the prefab it is copied from is inactive.
                clone.SetActive(true);
                cell.ContainedBall = clone.GetComponent<Ball>();
                cell.ContainedBall.GridCell = cell;
                cell.ContainedBall.IsCreatedOnStart = true;
                cell.ContainedBall.SetTypes(cells[i]["MainType"].AsInt, cells[i]["SubType"].AsInt, false);
            }
        }

        /// <summary>
        /// The six hex neighbours, as LevelBuilderGridCell.SetNeighbors finds them.
        /// </summary>
        void SetNeighbors(GridBallCell cell, int x, int y)
        {
            // On odd rows, which are not shifted, the diagonal neighbours sit at x - 1 and x; on
            // even rows, shifted half a ball right, they sit at x and x + 1. The rows next to an
            // even row are odd and have no column 0, so minimal 1 keeps that column out.
            int shiftX = (y % 2) == 0 ? 0 : -1;
            int minimal = (y % 2) == 0 ? 1 : 0;
            AddNeighbor(cell, x - 1, y, 0);
            AddNeighbor(cell, x + 1, y, 0);
            AddNeighbor(cell, x + shiftX, y + 1, minimal);
            AddNeighbor(cell, x + shiftX + 1, y + 1, minimal);
            AddNeighbor(cell, x + shiftX, y - 1, minimal);
            AddNeighbor(cell, x + shiftX + 1, y - 1, minimal);
        }

        void AddNeighbor(GridBallCell cell, int x, int y, int minimal)
        {
            // Indices outside the grid are skipped; inside it, the slot at [x][y] is added as
            // stored.
            if (x >= minimal && x < AllCells.Count && y >= 0 && y < AllCells[x].Count)
            {
                cell.Neighbors.Add(AllCells[x][y]);
            }
        }
    }
}
