/*
 * Scene root that advances a LiteFSM every frame and switches modes by requesting the state named
 * after a proxy type.
 */
using MT;
using UnityEngine;

public class SceneBase : MonoBehaviour
{
    LiteFSM mSceneModeFSM = new LiteFSM();

    protected virtual void Awake() { }
    protected virtual void Start() { }

    protected virtual void Update()
    {
        mSceneModeFSM.Update(Time.deltaTime);
    }

    protected virtual void OnDestroy() { }

    public void SwitchSceneMode<MODEPROXY>()
    {
        mSceneModeFSM.NextState = typeof(MODEPROXY).Name;
    }
}
