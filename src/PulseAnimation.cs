using System.Collections;
using UnityEngine;

public class PulseAnimation : MonoBehaviour
{
    /// <summary>
    /// Scale reached at the middle of each pulse.
    /// </summary>
    public float maxScale = 1.2f;

    /// <summary>
    /// Grows the object from scale 1 to maxScale and back every duration seconds, without end.
    /// </summary>
    public void StartAnimation(float duration)
    {
        StartCoroutine(_Pulse(duration));
    }

    private IEnumerator _Pulse(float duration)
    {
        var time = 0f;
        while (true)
        {
            time += Time.deltaTime;
            var s = 1f + (maxScale - 1f) * Mathf.Sin(Mathf.PI * (time % duration) / duration);
            transform.localScale = new Vector3(s, s, 1f);
            yield return null;
        }
    }
}
