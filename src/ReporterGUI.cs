/*
 * Forwards every OnGUI pass to the Reporter component's OnGUIDraw on the same object.
 */
using UnityEngine;

public class ReporterGUI:MonoBehaviour
{
    private Reporter reporter;

    private void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    private void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
