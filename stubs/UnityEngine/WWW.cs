/*
 * Stands in for the Unity engine's WWW: there is no network, so a file:// address (or a plain path) is read from
 * disk and anything else finishes with the error "no network". The request is done at once; yielding it resumes
 * the coroutine the next frame.
 */
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>Fetches <paramref name="url"/>.</summary>
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7))
				: url.Contains("://") ? null : url;
			if (path == null) error = "no network";
			else
			{
				try { File.ReadAllBytes(path); }
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { error = e.Message; }
			}
		}

		/// <summary>The same as new WWW(url) (no cache here).</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The address asked for.</summary>
		public string url { get; private set; }
		/// <summary>Always true: the request finishes at once.</summary>
		public bool isDone { get { return true; } }
		/// <summary>Null on success, else what went wrong.</summary>
		public string error { get; private set; }

		public void Dispose() { }
	}
}
