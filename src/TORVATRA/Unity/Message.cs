/*
 * Message data with title, body, recipient strings and Url entries.
 */
namespace TORVATRA.Unity
{
	using System.Collections.Generic;

	public class Message
	{
		public string title;
		public string body;
		/// <summary>
		/// Both lists start empty rather than null.
		/// </summary>
		public List<string> recipients = new List<string>();
		public List<Url> urls = new List<Url>();
	}
}
