namespace TORVATRA.Unity
{
	/// <summary>
	/// A text submitted for inspection (RestApiHelper.Request.PostInspection). status is null
	/// when the answer has none.
	/// </summary>
	public class UserText
	{
		public string textId;
		public string data;
		public int? status;
	}
}
