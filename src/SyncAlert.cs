using UnityEngine;

/// <summary>
/// The sync dialog and its progress.
/// </summary>
public class SyncAlert : MonoBehaviour
{
    /// <summary>
    /// Share of the sync done, 0..1.
    /// </summary>
    public float progress;

    public void Show()
    {
        GetComponent<Canvas>().enabled = true;
    }

    public void Hide()
    {
        GetComponent<Canvas>().enabled = false;
    }

    public void StartProgress()
    {
        Progress(0f);
    }

    public void Progress(float value)
    {
        progress = value;
    }
}
