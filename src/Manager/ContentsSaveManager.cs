using System.Collections.Generic;

namespace Manager
{
	/// <summary>
	/// Keeps contents fetched by URL in memory for the rest of the run, so a second load of the
	/// same URL needs no request.
	/// </summary>
	public static class ContentsSaveManager
	{
		private static readonly Dictionary<string, byte[]> _contents = new Dictionary<string, byte[]>();

		public static byte[] ContentsLoad(string url)
		{
			byte[] data;
			return _contents.TryGetValue(url, out data) ? data : null;
		}

		public static void ContentsSave(string url, byte[] data)
		{
			if (data != null) _contents[url] = data;
		}

		public static void CleanCache()
		{
			_contents.Clear();
		}
	}
}
