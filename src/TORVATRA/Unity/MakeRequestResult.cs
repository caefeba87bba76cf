/*
 * Holds status code, rc, body text and string-keyed header map.
 */
namespace TORVATRA.Unity
{
	using System.Collections.Generic;

	public class MakeRequestResult
	{
		public int statusCode;
		public int rc;
		public string body;
		public Dictionary<string, string> headers;
	}
}
