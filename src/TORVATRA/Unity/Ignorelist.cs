/*
 * Data holder pairing an id with an ignorelistId, both strings.
 */
namespace TORVATRA.Unity
{
	public class Ignorelist
	{
		public string id;
		public string ignorelistId;
	}
}
