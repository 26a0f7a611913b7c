using UnityEngine;

/// <summary>
/// Knows the menu panel that is open, if any.
/// </summary>
public class PanelController : MonoBehaviour
{
    public static PanelController instance;
    public MenuPanel CurrentlyIn;

    void Awake()
    {
        instance = this;
    }
}
