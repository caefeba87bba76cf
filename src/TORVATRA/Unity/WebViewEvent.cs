namespace TORVATRA.Unity
{
	/// <summary>
	/// Values start at 1; an unset kind reads 0, which names no outcome.
	/// </summary>
	public enum WebViewEventKind
	{
		Succeeded = 1,
		Failed = 2,
		Cancelled = 3,
	}

	/// <summary>
	/// How a web view opened by SdkPlugin ended. value is the page's answer (the payment id for the
	/// payment page).
	/// </summary>
	public class WebViewEvent
	{
		public WebViewEventKind kind;
		public string value;
	}
}
