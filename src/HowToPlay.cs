/*
 * Enables the Canvas on its own object when Show is called.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour
{
    public void Show()
    {
        GetComponent<Canvas>().enabled = true;
    }
}
