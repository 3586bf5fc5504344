/*
 * Stands in for the Unity engine's TextAsset: the text of a Resources/<path>.txt file.
 */
namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string _text = "";
		/// <summary>The file's text.</summary>
		public string text { get { return _text; } }
		public override string ToString() { return _text; }
	}
}
