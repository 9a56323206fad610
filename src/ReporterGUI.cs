/*
 * Forwards every OnGUI call to this GameObject's Reporter, fetched once in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    Reporter reporter;

    private void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
