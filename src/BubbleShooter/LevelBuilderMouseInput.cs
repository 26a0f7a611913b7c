/*
 * Turns left-mouse drags into a rectangular box selection of grid cells, drawn with four line
 * images. It keeps the selection list that LevelBuilderHandler applies types to. A press sets the
 * anchor, moves redraw the box, and a release hides it and selects cells one frame later;
 * SelectCell handles single-cell clicks. The static Clicked flag, set by SelectCell and by the
 * grid's slider, makes the next Update return at once, so those clicks do not also drive the box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BubbleShooter{
public class LevelBuilderMouseInput : MonoBehaviour {

    public static LevelBuilderMouseInput instance;
    
    Vector3 mouseDown;
    Vector3 lastMousePosition;

    Vector3 topRight;
    Vector3 bottomLeft;
    
    public List<LevelBuilderGridCell> SelectedCells = new List<LevelBuilderGridCell>();

    public Image[] lines;
    public RectTransform canvas;

    public bool ShiftPressed;

    public static bool Clicked;
    
    /// <summary>
    /// Frames left before the box selection is applied. It is set to 2 on release.
    /// </summary>
    int countFramesDelay;

    void Awake()
    {
        instance = this;
    }
    void Update()
    {
        if (Clicked)
        {
            Clicked = false;
            return;
        }
        
        Vector3 mousePosition = Input.mousePosition;
        mousePosition.z = 10; // the distance between the camera and object
        mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        mousePosition.z = 0;

        if (Input.GetMouseButtonDown(0))
        {
            OnMouseDown(mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            if (lastMousePosition != mousePosition)
            {
                OnMouseMoved(mousePosition);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp(mousePosition);
        }
        
        
        ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        
        // The release frame counts 2 down to 1, and the next frame reaches 0 and selects, using
        // that frame's ShiftPressed. A frame skipped because of Clicked does not count down.
        if (countFramesDelay > 0)
        {
            countFramesDelay--;
            if (countFramesDelay == 0)
            {
                SetSelectedCells();
            }
        }
        
    }
    
    void OnMouseDown(Vector3 mousePosition)
    {
        mouseDown = mousePosition;
        OnMouseMoved(mousePosition);
    }
    
    void OnMouseMoved(Vector3 mousePosition)
    {
        lastMousePosition = mousePosition;
        ShowLine();
        
    }
    
    void OnMouseUp(Vector3 mousePosition)
    {
        foreach (Image img in lines)
        {
            img.gameObject.SetActive(false);
        }
        
        
        countFramesDelay = 2;
    }
    
    void ShowLine()
    {
        
        // topRight gets the larger x and y of the two corners, and bottomLeft the smaller,
        // whichever way the drag went.
        topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
        topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;
        bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
        bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;



        Vector3 pos1 = canvas.transform.InverseTransformPoint(topRight);
        Vector3 pos2 = canvas.transform.InverseTransformPoint(bottomLeft);

        pos1.z = 0;
        pos2.z = 0;

        // Both components are non-negative, since pos1 is the upper-right corner.
        Vector3 diff = pos1 - pos2;

        foreach (Image img in lines)
        {
            img.gameObject.SetActive(true);
        }
        
        // Edge thickness in canvas units.
        float lineSize = 5;

        // Edges in order are top, right, bottom and left, each centred on its side, so lines needs
        // at least four images.
        lines[0].transform.localPosition = pos1 - new Vector3(diff.x/2, 0, 0);
        lines[0].rectTransform.sizeDelta = new Vector2 (diff.x, lineSize);
        
        lines[1].transform.localPosition = pos1 - new Vector3(0,diff.y/2, 0);
        lines[1].rectTransform.sizeDelta = new Vector2 (lineSize, diff.y);
        
        lines[2].transform.localPosition = pos2 + new Vector3(diff.x/2, 0, 0);
        lines[2].rectTransform.sizeDelta = new Vector2 (diff.x, lineSize);
        
        lines[3].transform.localPosition = pos2 + new Vector3(0,diff.y/2, 0);
        lines[3].rectTransform.sizeDelta = new Vector2 (lineSize, diff.y);
    }
    
    /// <summary>
    /// Without Shift, the box replaces the selection; with Shift, it adds to it. A cell counts when
    /// its world position lies strictly inside the box, and cells already selected are not added
    /// again.
    /// </summary>
    void SetSelectedCells()
    {
        if (!ShiftPressed)
        {
            foreach (LevelBuilderGridCell cell in SelectedCells)
            {
                cell.SelectedIndicator.SetActive(false);
            }
            SelectedCells.Clear();
        }
        
        foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
        {
            if (cell == null)
            {
                continue;
            }
            if (cell.transform.position.x < topRight.x && cell.transform.position.x > bottomLeft.x &&
                cell.transform.position.y < topRight.y && cell.transform.position.y > bottomLeft.y)
            {
                if (!SelectedCells.Contains(cell))
                {
                    SelectedCells.Add(cell);
                    cell.SelectedIndicator.SetActive(true);
                }
            }
        }
    }
    
    /// <summary>
    /// Without Shift, this always leaves just the clicked cell selected. With Shift, it toggles
    /// that cell in or out of the selection.
    /// </summary>
    public void SelectCell(LevelBuilderGridCell selectedCell)
    {
        Clicked = true;
        if (!ShiftPressed)
        {
            foreach (LevelBuilderGridCell cell in SelectedCells)
            {
                cell.SelectedIndicator.SetActive(false);
            }
            SelectedCells.Clear();
        }
        
        if (!SelectedCells.Contains(selectedCell))
        {
            SelectedCells.Add(selectedCell);
            selectedCell.SelectedIndicator.SetActive(true);
        }
        else
        {
            SelectedCells.Remove(selectedCell);
            selectedCell.SelectedIndicator.SetActive(false);
        }
    }
}
}
