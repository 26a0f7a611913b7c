using UnityEngine;

/// <summary>
/// The product this build is, as the scene sets it.
/// </summary>
public class ProjectSelector : MonoBehaviour
{
    public static ProjectSelector instance;
    public string ProductName;

    void Awake()
    {
        instance = this;
    }
}
