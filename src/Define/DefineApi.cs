namespace Define
{
	/// <summary>
	/// Values passed to the content loaders (HttpManager.CreateContentsPath, HttpTextureManager.LoadTexture).
	/// </summary>
	public static class DefineApi
	{
		/// <summary>
		/// How a content file is loaded (fileLoadType).
		/// </summary>
		public static class AssetPopulationAmount
		{
			//ダウンロード済みのローカルファイル（無ければサーバから）
			public const int DEFAULT = 0;
		}
	}
}
