/*
 * Show activates the panel, records it as PanelController's open panel and starts Enter, which
 * scales it from zero to scaleSource over 0.3 seconds; subclasses override OnCreate and
 * OnFinishEnter.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A menu panel that opens with a short grow-in; OnFinishEnter runs once it is fully in.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    public bool IsMoving;
    Vector3 scaleSource = Vector3.one;

    public virtual void OnCreate()
    {
        // Captures the scale that Enter grows toward; if OnCreate is not called before Show, the
        // panel grows to scale one.
        scaleSource = transform.localScale;
    }

    public virtual void OnFinishEnter()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        PanelController.instance.CurrentlyIn = this;
        StartCoroutine(Enter());
    }

    IEnumerator Enter()
    {
        IsMoving = true;
        float startTime = Time.time;
        float normalizeTime = 0;
        while (normalizeTime < 1)
        {
            // For example, 0.15 s after the start this gives 0.5, so the panel is at half scale.
            normalizeTime = (Time.time - startTime) / .3f;
            normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, scaleSource, normalizeTime);
            yield return null;
        }
        IsMoving = false;
        OnFinishEnter();
    }
}
