/*
 * Builds the editor's 10-by-50 offset grid of ball cells under BallsParent, scrolls it from a
 * slider, and counts connected groups of filled cells. Create runs from Awake. It sizes cells from
 * the parent's width and instantiates each cell into both a flat list and a per-column list. Only
 * after every slot exists does it call SetNeighbors on each cell, because neighbour lookup reads
 * other columns through instance. SearchUnconnectedBalls uses those neighbour lists and each
 * cell's MainType to group filled cells.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BubbleShooter{
public class LevelBuilderGrid : MonoBehaviour {

    /// <summary>
    /// Set in Awake before Create, because LevelBuilderGridCell.SetNeighbors reads the columns
    /// through it while the grid is still being built.
    /// </summary>
    public static LevelBuilderGrid instance;
    
    public Slider GridSlider;
    public RectTransform BallsParent;
    public GameObject prefab;

    /// <summary>
    /// Width and height of one cell: the parent width divided by the 10 columns. Row spacing is
    /// 0.85 of it.
    /// </summary>
    float BallRadius;
    Vector3 WorldSize;

    
    /// <summary>
    /// Flat list in column order, so index x * 50 + y. It holds null where no cell exists, so it
    /// stays aligned with AllCellsDic.
    /// </summary>
    public List<LevelBuilderGridCell> AllCells = new List<LevelBuilderGridCell>();
    public List<List<LevelBuilderGridCell>> AllCellsDic = new List<List<LevelBuilderGridCell>>();
    
    float TopMoveY;
    float BottomMoveY;
    
    void Awake () {
        instance = this;
        Create();
    }
    
    public void Create()
    {
        int sizeX = 10;
        int sizeY = 50;
        
        WorldSize = BallsParent.GetComponent<RectTransform>().sizeDelta;
        BallRadius = WorldSize.x / sizeX;
        TopMoveY = BallsParent.localPosition.y;
        // Lowest scroll target, 34 row spacings below the top. With a parent 1000 wide, BallRadius
        // is 100 and BottomMoveY is TopMoveY - 2890.
        BottomMoveY = BallsParent.localPosition.y - BallRadius * 0.85f * (sizeY - 16);
        
        GridSlider.onValueChanged.AddListener(OnSliderMovment);
        // The prefab is resized before any copy is made, so every instantiated cell inherits the
        // square size.
        prefab.GetComponent<RectTransform>().sizeDelta = new Vector2 (BallRadius, BallRadius);
        CreateGrid(sizeX, sizeY);
    }
    
    void CreateGrid(int sizeX, int sizeY)
    {
        for (int x = 0; x < sizeX; x++)
        {
            AllCellsDic.Add(new List<LevelBuilderGridCell>());
            for (int y = 0; y < sizeY; y++)
            {
                // A null is added for every slot before the skip check, so both lists stay
                // aligned. The slot is filled below when a cell is made.
                AllCells.Add(null);
                AllCellsDic[x].Add(null);
                // Row 0 stays empty, and odd rows have no column 0 because they sit half a cell
                // left of even rows.
                if ((y % 2 == 1 && x == 0) || y == 0)
                {
                    continue;
                }
                
                GameObject cell = Instantiate(prefab);
                cell.transform.SetParent(BallsParent, false);
                LevelBuilderGridCell cellScript = cell.GetComponent<LevelBuilderGridCell>();
                cellScript.SetIndexes(x, y);
                AllCells[AllCells.Count - 1] = cellScript;
                AllCellsDic[x][y] = cellScript;
                cell.transform.localPosition = GetBallFirstPosition(x,y);
                
                cell.SetActive(true);
            }
        }
        
        foreach(LevelBuilderGridCell cell in AllCells)
        {
            if (cell != null)
            {
                cell.SetNeighbors (cell.IndexX, cell.IndexY);
            }
        }
    }
    
    Vector3 GetBallFirstPosition(float x, float y)
    {
        // Even rows shift right by half a cell, and x counts from the parent's left edge. With
        // width 1000, cell (2,2) lands at x = 50 + 200 - 500 = -250 and y = -170.
        float posX = ((y % 2f) == 0 ? (BallRadius * 0.5f) : 0f) + BallRadius * x - (WorldSize.x * 0.5f);
        float posY = -(BallRadius * 0.85f * y);

        return new Vector3(posX, posY, 0f);
    }
    
    void OnSliderMovment(float amount)
    {
        // Flags the click so LevelBuilderMouseInput skips its next Update, and moving the slider
        // does not also draw a selection box.
        LevelBuilderMouseInput.Clicked = true;
        float distance = TopMoveY - BottomMoveY;
        // An amount of 0 puts the parent at TopMoveY, and 1 raises it by the whole TopMoveY -
        // BottomMoveY span. x is forced to 0.
        BallsParent.localPosition = new Vector3(0,(TopMoveY + distance * amount),0);
    }
    
    /// <summary>
    /// Returns the number of groups of touching filled cells if any filled cell is in row 1, the
    /// first row with cells; otherwise it returns 0, as it does for an empty grid. So 1 means all
    /// filled cells form one group that reaches row 1.
    /// </summary>
    public int SearchUnconnectedBalls()
    {
        List<List<LevelBuilderGridCell>> groups = new List<List<LevelBuilderGridCell>>();
        bool isFirstRow = false;
        for (int i = 0; i < AllCells.Count; i++)
        {
                    if (AllCells[i] == null)
                    {
                        continue;
                    }
                    if (AllCells[i].MainType == 0)
                    {
                        continue;
                    }
                    if (AllCells[i].IndexY == 1)
                    {
                        isFirstRow = true;
                    }
                    AddToGroups(AllCells[i], groups);
        }

        CombineGroups(groups);
        
        return isFirstRow ? groups.Count : 0;
    }
    
    /// <summary>
    /// Adds the ball to the first group holding one of its neighbours, or else starts a new group.
    /// A ball touching two groups joins only the first, and CombineGroups merges them later.
    /// </summary>
    void AddToGroups(LevelBuilderGridCell ball, List<List<LevelBuilderGridCell>> groups)
    {
        List<LevelBuilderGridCell> addedToGroup = null;
        for (int j = 0; j < groups.Count; j++)
        {
            for (int k = 0; k < groups[j].Count; k++)
            {
                
                if (groups[j].Contains(ball))
                {
                    return;
                }
                    
                    
                if (ball.Neighbors.Contains(groups[j][k]))
                {
                    addedToGroup = groups[j];
                    break;
                }
            }
            if (addedToGroup != null)
            {
                break;
            }
        }
        if (addedToGroup != null)
        {
                    addedToGroup.Add(ball);
        }
        else
        {
                    List<LevelBuilderGridCell> newGroup  = new List<LevelBuilderGridCell>();
                    newGroup.Add(ball);
                    groups.Add(newGroup);
        }
    }
    
    /// <summary>
    /// Merges two groups when a member of one neighbours, or is, a member of the other, copying
    /// over members not already present. After each merge it restarts by recursion, so it returns
    /// only once no two groups touch.
    /// </summary>
    void CombineGroups(List<List<LevelBuilderGridCell>> groups)
    {
        for (int j = 0; j < groups.Count; j++)
        {
            for (int k = 0; k < groups[j].Count; k++)
            {
                LevelBuilderGridCell ball = groups[j][k];
            
                for (int l = 0; l < groups.Count; l++)
                {
                    if (j == l)
                    {
                        continue;
                    }

                    for (int m = 0; m < groups[l].Count; m++)
                    {
                        LevelBuilderGridCell ball2 = groups[l][m];
                    
                        if (ball.Neighbors.Contains(ball2) || ball == ball2)
                        {
                            for (int n = 0; n < groups[l].Count; n++)
                            {
                                if (!groups[j].Contains(groups[l][n]))
                                {
                                    groups[j].Add(groups[l][n]);
                                }
                            }
                            groups.RemoveAt(l);
                            CombineGroups(groups);
                            return;
                        }
                    }
                }
            }
        }
    }
    
}
}
