/*
 * Base for a scene mode tied to its SceneBase through Main; IsRunning is true from OnModeEnter
 * until OnModeExit, so overrides keep that by calling the base methods.
 */
using MT;
using UnityEngine;

public class SceneModeProxy<T> : MonoBehaviour where T: SceneBase
{
    public T Main { get; set; }
    public bool IsRunning { get; private set; }

    public virtual void Initialize()
    {
        IsRunning = false;
    }

    public virtual void OnModeEnter(LiteFSMState fsm)
    {
        IsRunning = true;
    }

    public virtual void OnModeUpdate(LiteFSMState fsm) {}

    public virtual void OnModeExit(LiteFSMState fsm)
    {
        IsRunning = false;
    }
}
