/*
 * Data holder whose one public field stores a formatted address string.
 */
namespace TORVATRA.Unity
{
	public class Address
	{
		public string formatted;
	}
}
