/*
 * Scrolls the level map vertically by mouse drag, then lets it glide to a stop, keeping it between
 * 0 and a lower limit derived from level 150's position. Update does nothing while a panel or the
 * cross-promotion ad is showing. Each move calls MapPositioner.OnMapMoved, and IsDragging tells
 * LevelButton to ignore clicks during a drag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapDrag : MonoBehaviour {

    public static MapDrag instance;
    
    Vector3 mouseDownPos;
    Vector3 lastMousePosition;
    
    public bool CanDrag;
    public Transform MapParent;

    float lastDrag;
    public bool IsDragging;
    
    public GameObject MoreComingSoon;
    
    void Awake()
    {
        CanDrag = true;
        instance = this;
    }
    
    void Update()
    {
        if (PanelController.instance.CurrentlyIn != null || CrossPromotionAd.instance.gameObject.activeSelf)
        {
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
    }
    
    void OnMouseDown(Vector3 mousePosition)
    {
        // Also ends a running glide, which stops once lastDrag is within 0.1.
        lastDrag = 0;
        mouseDownPos = mousePosition;
        lastMousePosition = mousePosition;
    }
    
    void OnMouseMoved(Vector3 mousePosition)
    {
        // Moves within 0.1 world units of the press point vertically are ignored, so a tap neither
        // scrolls nor sets IsDragging.
        if (Mathf.Abs(mousePosition.y - mouseDownPos.y) < 0.1f)
        {
            lastMousePosition = mousePosition;
            return;
        }
        
        mouseDownPos.x = 10000;
        
        // Moves the map by the change since the last frame, not since the press.
        DragBy(mousePosition.y - lastMousePosition.y);
        
        lastMousePosition = mousePosition;
    }
    
    void OnMouseUp(Vector3 mousePosition)
    {
        IsDragging = false;
        StartCoroutine(elastic());
    }
    
    void DragBy(float y)
    {
        IsDragging = true;
        lastDrag = y;
        MapParent.transform.position += Vector3.up * y;
        
        CalculateConstsraints();
        
        bool outValue;
        MapPositioner.instance.OnMapMoved(out outValue);
    }
    
    IEnumerator elastic()
    {
        // The last frame's movement is doubled, then each frame moves a tenth of it and shrinks by
        // 0.9. Starting from 1.0, that lasts 22 frames and covers about 0.9 units.
        lastDrag *= 2;
        while (Mathf.Abs(lastDrag) > 0.1f)
        {
            MapParent.transform.position += Vector3.up * lastDrag * 0.1f;
            
            CalculateConstsraints();
            bool outValue;
            MapPositioner.instance.OnMapMoved(out outValue);
            
            lastDrag *= 0.9f;
            yield return null;
        }
    }
    
    void CalculateConstsraints()
    {
        if (MapParent.transform.localPosition.y > 0)
        {
            // Setting the whole vector also resets x and z to 0.
            MapParent.transform.localPosition = Vector3.zero;
        }
        
        if (MapParent.transform.localPosition.y < YLimit())
        {
            MapParent.transform.localPosition = Vector3.up * YLimit();
        }
    }
    
    float YLimit()
    {
        float offset = -0.01f;
        // Subtracting the negative offset raises the limit by 1% of the map height: a level-150
        // position of -5000 with a map 2000 high gives -4980.
        return MapPositioner.instance.GetLevelPosition(150) - MapPositioner.instance.mapSize.y * offset;
    }
    
    public void PositionComingSoon()
    {
        MoreComingSoon.transform.localPosition = new Vector3(0,-YLimit() + MapPositioner.instance.mapSize.y * 0.27f,0);
        MoreComingSoon.SetActive(true);
    }
}
