namespace TORVATRA.Unity
{
	/// <summary>
	/// The session's security token (the platform's "st"), sent with each REST request.
	/// </summary>
	public class SecurityToken
	{
		public string st;
	}
}
