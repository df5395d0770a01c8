/*
 * Passes a click on the mode button to the StageModeButtonHandler found by object name, calling
 * its SwitchMode.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StageModeButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject stageButtonObj = GameObject.Find("StageModeButtonHandler");
        // Searches the found object and its ancestors for the handler.
        var stageButtonHandler = stageButtonObj.GetComponentInParent<StageModeButtonHandler>();
        stageButtonHandler.SwitchMode();
    }
}
