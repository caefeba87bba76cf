namespace TorvatraGameSdk
{
	/// <summary>
	/// The platform pages that SdkPlugin opens in a web view. Sent to the native side by name.
	/// </summary>
	public enum WebViewPageKind
	{
		Profile,
		Support,
		Inquiry,
		Settings,
		Invite,
		Payment,
		Point,
	}
}
