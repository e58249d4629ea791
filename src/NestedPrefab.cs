/*
 * Instantiates the prefab as a child at the local origin when the component wakes, in play and
 * edit mode alike. Copies made in edit mode are marked not to be saved, and subclasses react
 * through instanceUpdated.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class NestedPrefab : MonoBehaviour
{
    public GameObject prefab;
    public GameObject instance { get; private set; }

    // Use this for initialization
    void Awake()
    {
        create();
    }

    void create()
    {
        if (prefab == null) return;
        instance = GameObject.Instantiate(prefab, base.transform);
        if (!Application.isPlaying) instance.hideFlags = HideFlags.DontSave;
        instance.transform.localPosition = Vector3.zero;

        instanceUpdated();
    }

    protected virtual void instanceUpdated()
    {

    }
}
