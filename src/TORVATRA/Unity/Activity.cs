/*
 * Plain data holder for an activity's title and three URL variants.
 */
namespace TORVATRA.Unity
{
	public class Activity
	{
		public string title;
		public string url;
		public string mobileUrl;
		public string touchUrl;
	}
}
