// Stand-in for the Cinemachine camera library: data holders only (the lens and the noise stage keep
// what is set on them; nothing is rendered).
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };

        // The pipeline stage of type T on this object or below it (the scene puts the noise stage on
        // the camera object itself).
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            T stage = GetComponent<T>();
            if (stage != null)
                return stage;
            T[] stages = GetComponentsInChildren<T>(true);
            return stages.Length > 0 ? stages[0] : null;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }
}
