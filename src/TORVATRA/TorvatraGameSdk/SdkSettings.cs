namespace TorvatraGameSdk
{
	/// <summary>
	/// The game SDK's settings as the native side gives them: the platform environment it runs
	/// against. Development is neither sandbox nor product.
	/// </summary>
	public class SdkSettings
	{
		public EnvironmentTorvatraType environment;

		public bool IsSandbox()
		{
			return environment == EnvironmentTorvatraType.SandboxNormal || environment == EnvironmentTorvatraType.SandboxAdult;
		}

		public bool IsProduct()
		{
			return environment == EnvironmentTorvatraType.ProductionNormal || environment == EnvironmentTorvatraType.ProductionAdult;
		}
	}
}
