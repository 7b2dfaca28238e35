using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the scene's T, found once and cached, and found again when the
/// cached one was destroyed. It is null when the scene holds no T; nothing is created.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
