using UnityEngine;
using System.Runtime.InteropServices;
using TORVATRA.OLGID.Unity;
using TORVATRA.OLGID.Unity.OlgId;

namespace TORVATRA.OLGID.Unity.Api{

	/// <summary>
	/// Torvatra OLG IDクラス
	/// </summary>
	public class TorvatraOlgId {

		#region hybrid回線からunity回線へ移行(ios)によるDLL渡し仕様変更対応
		/// <summary>
		/// 初期化メソッド
		/// </summary>
		/// <param name="olgModeType">接続モード</param>
		/// <param name="olgDomainType">ドメイン</param>
		/// <param name="gameserverUrl">ゲームサーバーURL</param>
		/// <param name="consumerKey">ck</param>
		/// <param name="consumerSecret">cs</param>
		/// <param name="oauthSignaturePublicKey">OpenSocialAPI利用時の公開署名鍵文字列</param>
		/// <param name="appId">AppID</param>
		[DllImport ("__Internal")]
		private static extern void initOlgIdSDK(string gameserverUrl, string consumerKey, string consumerSecret,
			string appId, string oauthSignaturePublicKey, TORVATRAOlgIdModeType olgModeType,TORVATRAOlgIdDomainType olgDomainType);

		/// <summary>
		/// OLG-ID取得
		/// </summary>
		/// <param name="objectName">Unity上でコールバックを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
		private static extern void getOlgId(string objectName, string methodName);
		#endregion

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="olgModeType">接続モード</param>
        /// <param name="olgDomainType">ドメイン</param>
        /// <param name="gameserverUrl">gs URL</param>
        /// <param name="consumerKey">ck</param>
        /// <param name="consumerSecret">cs</param>
        /// <param name="appId">AppID</param>
        public void callInitializeOlgId(TORVATRAOlgIdModeType olgModeType,
			TORVATRAOlgIdDomainType olgDomainType,
			string gameserverUrl,
			string consumerKey,
			string consumerSecret,
			string appId) {
			// Passes string.Empty as the signature key. The Config setter still counts that as
			// set, because it checks only for null.
			callInitializeOlgId(olgModeType, olgDomainType, gameserverUrl, consumerKey, consumerSecret, string.Empty, appId);
		}

		/// <summary>
		/// 初期化メソッド
		/// </summary>
		/// <param name="olgModeType">接続モード</param>
		/// <param name="olgDomainType">ドメイン</param>
		/// <param name="gameserverUrl">ゲームサーバーURL</param>
		/// <param name="consumerKey">ck</param>
		/// <param name="consumerSecret">cs</param>
		/// <param name="oauthSignaturePublicKey">OpenSocialAPI利用時の公開署名鍵文字列</param>
		/// <param name="appId">AppID</param>
		public void callInitializeOlgId(TORVATRAOlgIdModeType olgModeType,
			TORVATRAOlgIdDomainType olgDomainType,
			string gameserverUrl,
			string consumerKey,
			string consumerSecret,
			string oauthSignaturePublicKey,
			string appId) {
			// The native SDK is initialized first, then the values are copied into Config.
			// Torvatra.Instance throws if Awake has not run yet.
			initOlgIdSDK(gameserverUrl, consumerKey, consumerSecret, appId, oauthSignaturePublicKey, olgModeType, olgDomainType);

			// This sets only the OLG ID fields. Client.Initialize runs once callInitializeOpenAuth
			// has also supplied its fields, in either order.
			var config = Torvatra.Instance.Config;
            config.AppId = appId;
            config.ConsumerKey = consumerKey;
            config.ConsumerSecret = consumerSecret;
			config.OAuthSignaturePublicKey = oauthSignaturePublicKey;
			// The game server URL is stored as ValidationCallbackUrl.
			config.ValidationCallbackUrl = gameserverUrl;
			// Only the Sandbox mode yields true. Every other mode counts as release.
			config.IsSandbox = (olgModeType == TORVATRAOlgIdModeType.TORVATRAOlgIdModeTypeSandbox);
            // Writing back through the setter is what runs the completeness check. Changing the
            // fetched value alone never triggers it.
            Torvatra.Instance.Config = config;
        }



        /// <summary>
        /// OLG IDを取得する
        /// </summary>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callGetOlgId(string objectName)
        {
            // The result is delivered to ReceiveTaskEvent on the named GameObject, which must
            // carry the Torvatra component.
            getOlgId(objectName, "ReceiveTaskEvent");
        }
    }
}
