// Stand-in for Unity's fixed-step physics hook (Unity engine): the host's physics step runs Physics.Simulate.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void SimulatePhysics(float step) => Physics.Simulate(step);
    }
}
