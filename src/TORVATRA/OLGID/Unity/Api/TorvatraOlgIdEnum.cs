namespace TORVATRA.OLGID.Unity.Api
{
	//! @brief ドメイン
	public enum TORVATRAOlgIdDomainType
	{
		//! @brief 全年齢
		TORVATRAOlgIdDomainTypeGeneral = 0,
		//! @brief R18
		TORVATRAOlgIdDomainTypeAdult
	}

	//! @brief エンジンの動作モード
	public enum TORVATRAOlgIdModeType
	{
		//! @brief サービスモード
		TORVATRAOlgIdModeTypeService = 0,
		//! @brief サンドボックスモード
		TORVATRAOlgIdModeTypeSandbox
	}

	//! @brief エンジンの状態遷移
	public enum TORVATRAOlgProgressType
	{
		/// <summary>
		/// CheckValidity is 3, which equals CheckProfile | RegisterProfile. A bit test for either
		/// flag also matches it, so compare for equality when the exact state matters.
		/// </summary>
		TORVATRAOlgIdProgressTypeNone = 0,
		//! @brief プロファイルチェック中
		TORVATRAOlgIdProgressTypeCheckProfile = 1 << 0,
		//! @brief プロファイル登録中
		TORVATRAOlgIdProgressTypeRegisterProfile = 1 << 1,
		//! @brief プロファイルチェック処理中(チェックAPI通信中)
		TORVATRAOlgIdProgressTypeCheckValidity = 3
	}

	//! @brief OpenAuth の動作モード
	public enum TORVATRAOpenAuthAuthorizationViewType
	{
		//! @brief フルスクリーン
		TORVATRAOpenAuthAuthorizationViewTypeFullScreen = 0,
		//! @brief ダイアログ
		TORVATRAOpenAuthAuthorizationViewTypeDialog
	}

	//! @brief ドメイン
	public enum TORVATRAOpenAuthDomainType
	{
		//! @brief 全年齢
		TORVATRAOpenAuthDomainTypeGeneral = 0,
		//! @brief R18
		TORVATRAOpenAuthDomainTypeAdult
	}

	//! @brief エンジンの状態遷移
	public enum TORVATRAOpenAuthProgressType
	{
		/// <summary>
		/// GetAccessTokenExchange is 3, which equals the first two flags combined, so a bit test on
		/// them also matches it. GetRefreshToken takes the next bit, 4.
		/// </summary>
		TORVATRAOpenAuthProgressTypeNone = 0,
		//! @brief 認証コード取得中
		TORVATRAOpenAuthProgressTypeGetPermissionCode = 1 << 0,
		//! @brief アクセストークン取得中
		TORVATRAOpenAuthProgressTypeGetAccessToken = 1 << 1,
		//! @brief アクセストークン取得中(交換API)
		TORVATRAOpenAuthProgressTypeGetAccessTokenExchange = 3,
		//! @brief リフレッシュトークン取得中
		TORVATRAOpenAuthProgressTypeGetRefreshToken = 4
	}

	//! @brief OpenAuth の接続先
	public enum TORVATRAOpenAuthURLType
	{
		//! @brief 本番
		TORVATRAOpenAuthURLTypeProduction = 0,
		//! @brief ステージング
		TORVATRAOpenAuthURLTypeStaging,
		//! @brief デベロップ
		TORVATRAOpenAuthURLTypeDevelop,
	}

	//! @brief 登録結果ステート
	public enum TORVATRARegisterResultType
	{
		//! @brief アプリ連携済み
		AlreadyMember = 261,
		//! @brief エラー
		ReceivedWebViewClientError,
		//! @brief ログイン中
		OnLoginScreen
	}
}
