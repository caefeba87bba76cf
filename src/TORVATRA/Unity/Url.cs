namespace TORVATRA.Unity
{
	/// <summary>
	/// A link carried by a Message: the address, the text shown for it and its type.
	/// </summary>
	public class Url
	{
		public string address;
		public string linkText;
		public string type;
	}
}
