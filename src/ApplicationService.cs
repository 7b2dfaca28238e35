/*
 * A Unity component that reports app-level facts: the system language, the editor flag, and a
 * pause flag kept current by OnApplicationPause, which also raises PauseEvent. Initialize sets the
 * target frame rate to 60, and Create adds the component to a new GameObject.
 */
using UnityEngine;

public class ApplicationService : MonoBehaviour, IService {

    public event PauseDelegate PauseEvent;

    public delegate void PauseDelegate(bool paused);

    public bool IsAppPaused { get; private set; }
    public bool IsIos { get { return false; } }
    public SystemLanguage Language { get { return Application.systemLanguage; } }
    public bool IsEditor { get { return Application.isEditor; } }

    public void Initialize() {
        Application.targetFrameRate = 60;
    }

    public void Clear() {
    }

    private void OnApplicationPause(bool pauseStatus) {
        IsAppPaused = pauseStatus;
        if (PauseEvent != null) {
            PauseEvent(pauseStatus);
        }
    }

    public static ApplicationService Create() {
        return new GameObject("ApplicationService").AddComponent<ApplicationService>();
    }
}
