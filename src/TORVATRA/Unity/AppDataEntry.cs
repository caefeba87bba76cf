/*
 * String key-value pair; Fields holds strings matching each field's name.
 */
namespace TORVATRA.Unity
{
	public class AppDataEntry
	{
		public static class Fields
		{
			public static readonly string Key = "key";
			public static readonly string Value = "value";
		}

		public string key;
		public string value;
	}
}
