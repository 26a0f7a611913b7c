using UnityEngine;

/// <summary>
/// Lays the levels along the map, one every LevelDistance upward, and hands the level buttons the
/// levels in view as the map moves.
/// </summary>
public class MapPositioner : MonoBehaviour
{
    public static MapPositioner instance;
    public int MaxLevel;
    public Vector2 mapSize;
    public Transform MapParent;
    public LevelButton[] Buttons;
    public float LevelDistance;

    int firstLevel;

    void Awake()
    {
        instance = this;
        // The highest level finished in a row from level 1, by its saved stars.
        while (PlayerPrefs.GetInt("lsta" + (MaxLevel + 1)) > 0)
        {
            MaxLevel++;
        }
    }

    void Start()
    {
        bool changed;
        OnMapMoved(out changed);
        MapDrag.instance.PositionComingSoon();
    }

    /// <summary>
    /// The map offset that brings the level to the bottom of the view.
    /// </summary>
    public float GetLevelPosition(int level)
    {
        return -(level - 1) * LevelDistance;
    }

    public void OnMapMoved(out bool changed)
    {
        // The buttons show the levels from the one at the bottom of the view upward.
        int first = Mathf.FloorToInt(-MapParent.localPosition.y / LevelDistance) + 1;
        changed = first != firstLevel;
        firstLevel = first;
        if (!changed)
        {
            return;
        }
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].SetLevel(first + i);
            Buttons[i].transform.localPosition = new Vector3(0, (first + i - 1) * LevelDistance, 0);
        }
    }
}
