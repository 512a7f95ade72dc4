// Stand-in for UnityEngine.TextAsset (Unity can't run here): the text of a file under Resources.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text { get { return m_Text; } }
    }
}
