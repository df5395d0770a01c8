using UnityEngine;

public class SelectViewController : MonoBehaviour
{
    /// <summary>
    /// Shows the current game's thumbnail on its stage card.
    /// </summary>
    public void RefreshView()
    {
        GameObject.Find("StageCanvas").GetComponent<StageCanvasController>().Refresh();
        Debug.Log("SelectView refreshed");
    }
}
