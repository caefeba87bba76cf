namespace TORVATRA.Unity
{
	/// <summary>
	/// A platform user's profile (RestApiHelper.Request.GetMyProfile).
	/// </summary>
	public class Person
	{
		public string id;
		public string nickname;
	}
}
