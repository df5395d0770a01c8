using System;
using System.Collections;
using UnityEngine;

public class StoryCanvasController : MonoBehaviour
{
    /// <summary>
    /// Hides the story canvas and calls back on the next frame.
    /// </summary>
    public void InitAsync(Action callback)
    {
        GetComponent<Canvas>().enabled = false;
        StartCoroutine(_InitAsync(callback));
    }

    private IEnumerator _InitAsync(Action callback)
    {
        yield return null;
        callback();
    }
}
