/// <summary>
/// The sub-platform ids under the names that GameObjectManager compares with.
/// </summary>
public static class Constants
{
	public enum SubPlatformType
	{
		APP_STORE = Manager.EnvironmentManager.SUB_PLATFORM_ID,
		TORVATRA1 = global::SubPlatformType.Torvatra,
	}
}
