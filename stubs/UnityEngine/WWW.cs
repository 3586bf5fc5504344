/*
 * Stands in for the Unity engine's WWW: there is no network, so a file:// address (or a plain path) is read from
 * disk and anything else finishes with the error "no network". The request is done at once; yielding it resumes
 * the coroutine the next frame.
 */
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private readonly byte[] _bytes;

		/// <summary>Fetches <paramref name="url"/>.</summary>
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7))
				: url.Contains("://") ? null : url;
			if (path == null) error = "no network";
			else
			{
				try { _bytes = File.ReadAllBytes(path); }
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { error = e.Message; }
			}
		}

		/// <summary>The same as new WWW(url) (no cache here).</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The address asked for.</summary>
		public string url { get; private set; }
		/// <summary>Always true: the request finishes at once.</summary>
		public bool isDone { get { return true; } }
		/// <summary>1 (done).</summary>
		public float progress { get { return 1f; } }
		/// <summary>Null on success, else what went wrong.</summary>
		public string error { get; private set; }
		/// <summary>The content read (empty on error).</summary>
		public byte[] bytes { get { return _bytes ?? new byte[0]; } }
		/// <summary>The content as UTF-8 text.</summary>
		public string text { get { return _bytes == null ? "" : Encoding.UTF8.GetString(_bytes); } }

		public void Dispose() { }
	}
}
