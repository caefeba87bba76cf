/*
 * Copies a Net.MakeRequestResult's status code, body and headers into a struct with clearer field
 * names.
 */
using System.Collections.Generic;

namespace TORVATRA.OLGID.Unity.OlgId
{
	public struct MakeRequestResult
	{
		public int StatusCode;
		public string Body;
		public Dictionary<string, string> Headers;

		internal MakeRequestResult(Net.MakeRequestResult result)
		{
			StatusCode = result.rc;
			Body = result.body;
			Headers = result.headers;
		}
	}
}
