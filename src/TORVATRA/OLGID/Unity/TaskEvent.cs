/*
 * Event handler delegate and its codes: method types run 257 to 265 and then 272, and event types
 * run 257 to 260. Both enums start at 257, so a bare int does not say which enum it belongs to.
 */
namespace TORVATRA.OLGID.Unity
{
	public delegate void TaskEventHandler( object sender , TaskEventArgs eventArgs );

	/// <summary>
	/// タスクイベントのメソッド種別
	/// </summary>
	public enum TaskEventMethodType
	{
		AccessToken = 257,
		ClearCookie = 258,
		CheckCookie = 259,
		Login = 260,
		RefreshToken = 261,
		SessionId = 262,
		MemberPage = 263,
		Register = 264,
		Logout = 265,
		OlgId = 272,
	}

	/// <summary>
	/// タスクイベント種別
	/// </summary>
	public enum TaskEventType
	{
		Success = 257,
		Failure = 258,
		Progress = 259,
		Cancel = 260,
	}
}
