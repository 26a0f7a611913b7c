/*
 * Represents one editable slot of the editor grid. It stores its column and row, a main and a sub
 * type that pick its sprites, and the list of adjacent cells that LevelBuilderGrid uses to find
 * connected groups. SetMainType and SetSubType both end in SetGraphics, and SetNeighbors must run
 * after the whole grid exists, since it reads LevelBuilderGrid.instance.AllCellsDic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BubbleShooter{
public class LevelBuilderGridCell : MonoBehaviour {

    public GameObject SelectedIndicator;
    public Image main;
    public Image front;
    public int IndexX;
    public int IndexY;
    public List<LevelBuilderGridCell> Neighbors = new List<LevelBuilderGridCell>();
    public int MainType;
    public int SubType;
    
    public void SetIndexes(int x, int y)
    {
        IndexX = x;
        IndexY = y;
    }

    /// <summary>
    /// Re-applies the current SubType, so setting an empty main type also clears the sub type and
    /// refreshes the graphics.
    /// </summary>
    public void SetMainType(int type)
    {
        MainType = type;
        
        SetSubType(SubType);
    }
    
    public void SetSubType (int type)
    {
        if (MainType == 0)
        {
            SubType = 0;
        }
        else
        {
            SubType = type;
        }
        
        SetGraphics();
    }
    
    void SetGraphics()
    {
        // Sub types other than 1 and 2 still show the front image, keeping whatever sprite it
        // already had.
        front.gameObject.SetActive(SubType != 0);
        if (SubType == 1)
        {
            front.sprite = ReferanceHandler.instance.BallQuestion;
        }
        if (SubType == 2)
        {
            front.sprite = ReferanceHandler.instance.BallCream;
        }

        main.color = Color.white;
        // Type 0 is an empty slot, 1 to 6 map to Balls[1..6] as in the game, and 7, 8, 9 are
        // special balls; other values keep the previous sprite.
        if (MainType == 0)
        {
            main.color = Color.gray;
            main.sprite = ReferanceHandler.instance.EditorEmpty;
        }
        if (MainType <= 6 && MainType > 0)
        {
            main.sprite = ReferanceHandler.instance.Balls[MainType];
        }

        if (MainType == 7)
        {
            main.sprite = ReferanceHandler.instance.BallBlock;
        }
        if (MainType == 8)
        {
            main.sprite = ReferanceHandler.instance.BallIce;
        }
        if (MainType == 9)
        {
            main.sprite = ReferanceHandler.instance.BallSpike;
        }
    }
    
    /// <summary>
    /// Links this cell to up to six cells: left and right in its own row, and two in each row above
    /// and below. For an even row at column x these are columns x and x+1 of the odd rows; for an
    /// odd row they are x-1 and x, matching the half-cell shift in positions. Entries are null
    /// where a slot has no cell, for example all of row 0.
    /// </summary>
    public void SetNeighbors(int x, int y)
    {
        int shiftX = (y % 2) == 0 ? 0 : -1;
        // Rows next to an even row are odd and have no column 0, so the lower bound there is 1.
        // For example, an even-row cell at x = 0 gets only column 1 above and below.
        int minimal = (y % 2) == 0 ? 1 : 0;
        
        if (x > 0)
        {
            Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x - 1][y]);
        }
        
        if (x < LevelBuilderGrid.instance.AllCellsDic.Count - 1)
        {
            Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + 1][y]);
        }
    
        if (x + shiftX >= minimal && (x + shiftX) < LevelBuilderGrid.instance.AllCellsDic.Count)
        {
            // Every column has 50 entries, so the row bound can be read from column x.
            if (y + 1 < LevelBuilderGrid.instance.AllCellsDic[x].Count)
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + shiftX][y + 1]);
            }
        }
        
        if ((x + shiftX + 1) >= minimal && (x + shiftX + 1) < LevelBuilderGrid.instance.AllCellsDic.Count)
        {
            if (y + 1 < LevelBuilderGrid.instance.AllCellsDic[x].Count)
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + shiftX + 1][y + 1]);
            }
        }
        
        if (x + shiftX >= minimal && (x + shiftX) < LevelBuilderGrid.instance.AllCellsDic.Count)
        {
            if (y - 1 >= 0)
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + shiftX][y - 1]);
            }
        }
        
        if ((x + shiftX + 1) >= minimal && (x + shiftX + 1) < LevelBuilderGrid.instance.AllCellsDic.Count)
        {
            if (y - 1 >= 0)
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + shiftX + 1][y - 1]);
            }
        }
    }
}
}
