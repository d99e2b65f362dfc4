// Stand-in for UnityEngine.TextAsset (Unity engine): the text of a .txt file under Resources.
namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }
}
