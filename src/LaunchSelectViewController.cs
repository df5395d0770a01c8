using UnityEngine;

/// <summary>
/// The select view of the launch scene, shown over the stage carousel.
/// </summary>
public class LaunchSelectViewController : MonoBehaviour
{
    public void Init()
    {
        GetComponent<Canvas>().enabled = true;
        GameObject.Find("StageCanvas").GetComponent<Canvas>().enabled = true;
        AppContext.currentScene = "LaunchView";
    }

    public void RefreshView()
    {
        Init();
        Debug.Log("LaunchSelectView refreshed");
    }
}
