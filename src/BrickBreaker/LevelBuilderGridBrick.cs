using System.Collections.Generic;
using UnityEngine;

namespace BrickBreaker
{
    /// <summary>
    /// Builds the editor grid once in Awake; another call to Create appends a second full set of
    /// cells to AllCells.
    /// </summary>
    public class LevelBuilderGridBrick : MonoBehaviour
    {
        public static LevelBuilderGridBrick instance;
        public RectTransform BallsParent;
        public GameObject prefab;

        public List<LevelBuilderBrickCell> AllCells = new List<LevelBuilderBrickCell>();

        private float CellWidth = 0;
        private Vector3 WorldSize;
        private float TopMoveY = 0;
        private float BottomMoveY = 0;

        private void Awake()
        {
            instance = this;
            Create();
        }

        //The entry function that calls the setup and grid creation methods
        public void Create()
        {
            // Cell width is the parent width / 11 and height half of that. With an 1100-wide
            // parent, cells are 100 by 50, and rows are 50 apart, so they touch.
            int sizeX = BricksHandler.XCount;
            int sizeY = BricksHandler.YCount;

            //The world size of our camera area, here we use the canvas rect since we work in UI world not physics world and the canvas is designed to fill the camera area
            WorldSize = BallsParent.GetComponent<RectTransform>().sizeDelta;

            //This calculates the width of each cell
            CellWidth = WorldSize.x / sizeX;

            //This calculates the top and bottom vertical limits of the grid
            TopMoveY = BallsParent.localPosition.y;
            // With sizeY 15 the factor is -1, so this equals TopMoveY plus 0.85 × CellWidth.
            BottomMoveY = BallsParent.localPosition.y - (CellWidth * .85f * (sizeY - 16));

            //This sets the size of each grid cell prefab
            prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(CellWidth, CellWidth / 2);

            //This calls the methods to create the grid after all setup are done
            CreateGrid(sizeX, sizeY);
        }

        //The custom method to use the sizeX and sizeY to Create the grid
        private void CreateGrid(int sizeX, int sizeY)
        {
            //Start the iteration to create all cells of the grid
            for (int x = 0; x < sizeX; x++)
            {
                // x is the outer loop, so cell (x, y) sits at AllCells index x * 15 + y.
                for (int y = 0; y < sizeY; y++)
                {
                    //Adding element to the list of our cell
                    AllCells.Add(null);

                    //Instantiate the new prefab and set it's parent to the canvas
                    GameObject cell = Instantiate(prefab);
                    // Passing false keeps the prefab's local layout relative to the canvas instead
                    // of its world position.
                    cell.transform.SetParent(BallsParent, false);

                    LevelBuilderBrickCell cellScript = cell.GetComponent<LevelBuilderBrickCell>();

                    cellScript.SetIndexes(x, y);

                    //Setting new object to our list of cell element
                    AllCells[AllCells.Count - 1] = cellScript;

                    //Set the position with respect to it's index
                    cell.transform.localPosition = GetBrickFirstPosition(x, y);

                    //Last calling the SetActive to enable it
                    cell.SetActive(true);
                }
            }
        }

        //A custom method that calculates and returns the new position of each cell with respct to it's index x,y
        private Vector3 GetBrickFirstPosition(float x, float y)
        {
            //Calculation for x-axis coordinate
            float fx = (CellWidth * x) - (WorldSize.x * 0.50f);

            //Calculation for y-axis coordinate
            float fy = -(CellWidth * 0.50f * y);

            // Column 0 starts at minus half the width and rows go down from 0. With width 1100: x
            // 0 gives -550, x 10 gives 450, and y 14 gives -700.
            return (new Vector3(fx, fy, 0));
        }
    }
}
