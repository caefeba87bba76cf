/*
 * Value type pairing an availability flag with a title; its constructor sets both.
 */
namespace TORVATRA.Unity
{
	public struct CommunityInfo
	{
		public bool available;

		public string title;

		public CommunityInfo(bool available, string title)
		{
			this.available = available;
			this.title     = title;
		}
	}
}
