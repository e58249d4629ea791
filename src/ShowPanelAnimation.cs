using System.Collections;
using UnityEngine;

/// <summary>
/// Grows a window's panel from nothing to full size each time it is shown; IsAnimating is true
/// until the panel has reached its size.
/// </summary>
public class ShowPanelAnimation : MonoBehaviour
{
    [SerializeField]
    private float _duration = 0.3f;

    public bool IsAnimating { get; private set; }

    private void OnEnable()
    {
        StartCoroutine(show());
    }

    private IEnumerator show()
    {
        IsAnimating = true;
        for (float t = 0; t < _duration; t += Time.deltaTime)
        {
            transform.localScale = Vector3.one * (t / _duration);
            yield return null;
        }
        transform.localScale = Vector3.one;
        IsAnimating = false;
    }
}
