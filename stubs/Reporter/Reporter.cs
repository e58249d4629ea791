// Stands in for the log viewer "Reporter" (Unity asset) that src/ReporterGUI.cs draws through.
// Nothing is drawn here, so drawing does nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw()
    {
    }
}
