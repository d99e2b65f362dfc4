using UnityEngine;

/// <summary>
/// Declared in the global namespace, so it shadows UnityEngine.CharacterController for unqualified
/// uses.
/// </summary>
public class CharacterController : MonoBehaviour
{
    public enum CharacterState
    {
        Idle = 0,
        Run,
        Sprint,
        BlowUp,
        Carry
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
