// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a .txt file under Resources.
namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
