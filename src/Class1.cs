using UnityEngine;

/// <summary>
/// Start and Update are empty, so attaching this component adds no behaviour.
/// </summary>
public class ㅅ : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
