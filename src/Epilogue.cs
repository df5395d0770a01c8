using UnityEngine;

/// <summary>
/// A story screen: the prologue and the epilogue.
/// </summary>
public class Epilogue : MonoBehaviour
{
    public void Show()
    {
        GetComponent<Canvas>().enabled = true;
    }
}
