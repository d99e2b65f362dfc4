// Stand-in for UnityEngine.ScriptableObject and ISerializationCallbackReceiver (Unity engine): .asset data objects.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public partial class ScriptableObject : Object
    {
    }
}
