using UnityEngine;

/// <summary>
/// The one T of the scene: the object named after T if it has one, else a new object that is kept
/// across scenes.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                var obj = GameObject.Find(typeof(T).Name) ?? new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(obj);
                _instance = obj.GetComponent<T>() ?? obj.AddComponent<T>();
            }
            return _instance;
        }
    }
}
