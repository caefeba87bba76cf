namespace TORVATRA.OLGID.Unity.OlgId
{
	/// <summary>
	/// Emitted by Client.Logout once the logout has finished; it carries no data.
	/// </summary>
	public struct LogoutResult
	{
	}
}
