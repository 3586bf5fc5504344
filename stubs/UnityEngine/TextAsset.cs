/*
 * Stands in for the Unity engine's TextAsset: the text of a Resources/<path>.txt file.
 */
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string _text = "";
		/// <summary>The file's text.</summary>
		public string text { get { return _text; } }
		/// <summary>The file's text as UTF-8 bytes.</summary>
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(_text); } }
		public override string ToString() { return _text; }
	}
}
