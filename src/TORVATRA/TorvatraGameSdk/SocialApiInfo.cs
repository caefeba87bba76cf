namespace TorvatraGameSdk
{
	/// <summary>
	/// Where the platform's REST API answers: scheme://host followed by endpoint (RestApiHelper).
	/// </summary>
	public class SocialApiInfo
	{
		public string scheme;
		public string host;
		public string endpoint;
	}
}
