/*
 * Forwards login, token, cookie, session, member-page, registration and logout requests from Unity
 * to the native SDK linked through "__Internal". Initialization first hands the credentials to the
 * native side and then stores them in the Config held by the Torvatra singleton, so Torvatra's
 * Awake must already have run. Every other public method passes the caller's GameObject name
 * together with the fixed callback "ReceiveTaskEvent". Results therefore come back asynchronously
 * to Torvatra.ReceiveTaskEvent and then to the listeners added with
 * Torvatra.RegisterTaskEventListener, not as return values.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using TORVATRA.OLGID.Unity;

namespace TORVATRA.OLGID.Unity.Api{

	/// <summary>
	/// Torvatra Open認証クラス
	/// </summary>
	public class TorvatraOpenAuth {

		#region hybrid回線からunity回線へ移行(ios)によるDLL渡し仕様変更対応
		/// <summary>
		/// 初期化メソッド
		/// </summary>
		/// <param name="clientId">client_id</param>
		/// <param name="clientSecret">client_secret</param>
		/// <param name="redirectUrl">リダイレクトURL</param>
		/// <param name="openAuthUrlType">接続モード</param>
		/// <param name="openAuthDomainType">ドメイン</param>
		[DllImport ("__Internal")]
		private static extern void initLoginSDK(string clientId, string clientSecret, string redirectUrl, TORVATRAOpenAuthURLType openAuthUrlType, TORVATRAOpenAuthDomainType openAuthDomainType);

		/// <summary>
		/// アクセストークンを取得する
		/// </summary>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
		private static extern void getAccessToken(string objectName, string methodName);

		/// <summary>
		/// cookieを削除する
		/// </summary>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
		private static extern void clearCookie(string objectName, string methodName);

		/// <summary>
		/// cookie情報を取得する
		/// </summary>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
		private static extern void getCookies(string objectName, string methodName);

        /// <summary>
        /// 初回かどうかを判定して表示する画面を切り替え
        /// </summary>
		/// <param name="viewType">TORVATRAOpenAuthAuthorizationViewType</param>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="receiveMethodName">コールバックを受けるメソッド名</param>
		[DllImport ("__Internal")]
		private static extern void startAuthWithAuthorizationViewType(
			TORVATRAOpenAuthAuthorizationViewType viewType, string objectName, string receiveMethodName);

		/// <summary>
		/// リフレッシュトークンを取得する
		/// </summary>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
		private static extern void getRefreshToken(string objectName, string methodName);

		/// <summary>
		/// セッションIDを取得する
		/// </summary>
		/// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
        private static extern void getSessionId(string objectName, string methodName);

        /// <summary>
        /// マイページ画面を起動する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
        private static extern void startMemberPage(string objectName, string methodName);

        /// <summary>
        /// 新規登録画面を起動する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
        private static extern void registerMember (string objectName, string methodName);

        /// <summary>
        /// ログアウトを実行する
        /// </summary>
        /// <param name="objectName">コールバックを受け取るGameObject名</param>
        /// <param name="methodName">コールバックを受けるメソッド名</param>
        [DllImport ("__Internal")]
        private static extern void logout (string objectName, string methodName);
		#endregion
	
        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="clientId">client_id</param>
        /// <param name="clientSecret">client_secret </param>
        /// <param name="redirectUrl">リダイレクトURL</param>
        public void callInitializeOpenAuth(string clientId,
                                           string clientSecret,
                                           string redirectUrl,
			TORVATRAOpenAuthURLType openAuthUrlType,
			TORVATRAOpenAuthDomainType openAuthDomainType){

			// Native initialization happens before Config is read. If Torvatra.Instance on the
			// next line throws because no Torvatra component has run Awake, the native SDK stays
			// initialized and Config is left unchanged.
			initLoginSDK (clientId, clientSecret, redirectUrl, openAuthUrlType, openAuthDomainType);
            // Only the three login fields and Environment are written here. The app id, consumer
            // key, consumer secret and validation URL come from TorvatraOlgId.callInitializeOlgId,
            // and both sets must be non-null before the Config setter starts the client.
            var config = Torvatra.Instance.Config;
            config.ClientId = clientId;
            config.ClientSecret = clientSecret;
            config.RedirectUrl = redirectUrl;
			// Maps the URL type to the environment string kept in Config: Develop gives "dev",
			// Production gives "prod" and Staging gives "stg". Any other value leaves the previous
			// Environment in place.
			switch(openAuthUrlType) {
			case TORVATRAOpenAuthURLType.TORVATRAOpenAuthURLTypeDevelop:
				config.Environment = TORVATRA.OLGID.Unity.OlgId.Environment.Develop;
				break;
			case TORVATRAOpenAuthURLType.TORVATRAOpenAuthURLTypeProduction:
				config.Environment = TORVATRA.OLGID.Unity.OlgId.Environment.Production;
				break;
			case TORVATRAOpenAuthURLType.TORVATRAOpenAuthURLTypeStaging:
				config.Environment = TORVATRA.OLGID.Unity.OlgId.Environment.Staging;
				break;
			}
            // Assigning the copy back is what runs the Config setter. Whichever of this method and
            // callInitializeOlgId fills the last required field triggers Client.Initialize, and
            // any later call of either triggers it again.
            Torvatra.Instance.Config = config;
        }

        /// <summary>
        /// ログアウトを実行する
        /// </summary>
        /// <param name="objectName">コールバックを受け取るGameObject名</param>
        public void callLogout (string objectName) {
            // The callback name is fixed, so objectName must name the GameObject that carries the
            // Torvatra component. The logout outcome arrives as a TaskEventArgs through the
            // registered listeners.
            logout (objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// アクセストークンを取得する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callGetAccessToken(string objectName){
            // The token is not returned here. It reaches listeners as TaskEventArgs.Result after
            // the native side calls back.
            getAccessToken (objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// cookie情報を削除する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callClearCookie(string objectName){
            // Nothing is returned. Success or failure is reported only through ReceiveTaskEvent,
            // and a failure text shows up as TaskEventArgs.Error.
            clearCookie (objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// cookie情報を取得する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callGetCookies(string objectName){
            // ReceiveTaskEvent converts whatever the native side puts under "result": a JSON array
            // becomes a string array, and a JSON object stays as JsonData.
            getCookies (objectName, "ReceiveTaskEvent");
		}

        /// <summary>
        /// 認可画面を起動
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callStartAuthWithAuthorizationViewType(TORVATRAOpenAuthAuthorizationViewType viewType, string objectName) {
			// viewType goes to the native call unchanged, placed ahead of the object name and the
			// callback name as the native signature orders them.
			startAuthWithAuthorizationViewType (viewType, objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// リフレッシュトークンを取得する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callGetRefreshToken(string objectName){
            // The refresh token arrives later through the listener, not as a return value.
            getRefreshToken (objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// セッションIDを取得する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callGetSessionId(string objectName){
            // Session details reach listeners through ReceiveTaskEvent; this method returns
            // nothing directly.
            getSessionId (objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// マイページを起動する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callStartMemberPage(string objectName) {
            // Opens a native screen. The listener learns its outcome through the same fixed
            // callback.
            startMemberPage (objectName, "ReceiveTaskEvent");
        }

        /// <summary>
        /// 新規登録画面を起動する
        /// </summary>
        /// <param name="objectName">Unity上でプロパティを受けるGameOBject名</param>
        public void callRegisterMember(string objectName) {
            // Works like callStartMemberPage: the registration screen reports back only through
            // ReceiveTaskEvent on objectName.
            registerMember (objectName, "ReceiveTaskEvent");
        }
    }
}
