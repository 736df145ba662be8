// A stand-in for Unity's engine: UnityEngine.TextAsset, only what the gf library, its example and tests call.

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}
}
