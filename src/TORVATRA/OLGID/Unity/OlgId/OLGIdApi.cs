/*
 * Declares the OLG ID SDK contract: error and payment-dialog codes, a login result, the Config
 * struct of app credentials and URLs, and INativePlugin, the platform bridge. INativePlugin's
 * long-running operations, such as Login or CallPayment, return UniRx observables that a caller
 * subscribes to instead of passing callbacks. Status checks such as IsLoggedIn return their answer
 * directly.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;

namespace TORVATRA.OLGID.Unity.OlgId
{
	public enum ErrorTag
	{
		/// <summary>
		/// None is -1 rather than 0, so default(ErrorTag) is 0, which names no member.
		/// </summary>
		None = -1,
		AlreadyLoggedIn = 1,
		ProfileNotRegistered = 2,
		RefreshTokenExpired = 3,
		Maintenance = 4,
	}

	public struct LoginResult
	{
		public string OlgId;
		public int CallbackStatusCode;
		public string CallbackResponseBody;
	}

	public enum PaymentDialogErrorKind
	{
		/// <summary>
		/// NoError is 0, so an unset PaymentDialogErrorKind reads as no error.
		/// </summary>
		NoError                = 0,
		NotLogin               = 1,
		NotMember              = 2,
		NotInstallApp          = 3,
		OrderInformation       = 4,
		Fatal                  = 5,
	}

	public interface INativePlugin {
		IObservable<ResultMessage> ConfigureSDK();
		IObservable<ResultMessage> Login();
		IObservable<ResultMessage> Logout();
		IObservable<ResultMessage> RegisterUser();
		IObservable<ResultMessage> RegisterProfile();
		IObservable<ResultMessage> PublishInternalSession();
		IObservable<GetOlgIdResultMessage> GetOlgId( Dictionary<string, string> postData );
		/// <summary>
		/// Both request calls take a tag, and CancelOpenSocialRequest takes only a tag, so a
		/// request can be cancelled only through the tag it was started with.
		/// </summary>
		IObservable<OpenSocialApiResultMessage> CallMakeRequest( string tag , string oauthSignaturePublicKey , Dictionary<string , string> postData );
		IObservable<OpenSocialApiResultMessage> CallPayment( string tag , string method , string requestType , string guid , string selector , string id , string parameterJson );
		void CancelOpenSocialRequest( string tag );
		IObservable<PaymentCallbackResult> OpenPaymentDialog(string paymentId, string transactionUrl);
		IObservable<ResultMessage> UpdateAccessToken();
		IObservable<ResultMessage> ExpandAccessTokenExpirationDate();
		bool IsLoggedIn();
		bool IsAccessTokenExpired();
		bool IsAccessTokenUpdatable();
		/// <summary>
		/// The return type is nullable, so callers must handle having no expiration date.
		/// </summary>
		System.DateTime? GetAccessTokenExpirationDate();
		string GetExploitId();
		OAuthConsumerMessage GetOAuthConsumer();

	}

	/// <summary>
	/// SDK用のアプリケーション情報
	/// </summary>
	public struct Config
	{
		/** Application ID */
		public string AppId;
		/** OpenSocialAPI用コンシューマキー */
		public string ConsumerKey;
		/** OpenSocialAPI用コンシューマシークレット */
		public string ConsumerSecret;
		/** OpenAuth用 クライアントID */
		public string ClientId;
		/** OpenAuth用 クライアントシークレット */
		public string ClientSecret;
		/** JWKS URLに公開されているJSON Web Keyに設定されているkey */
		public string OAuthSignaturePublicKey;
		/** リジェクト時にリジェクト理由画面に遷移するためのリダイレクトURL */
		public string RedirectUrl;
		/** OlgId AccessToken発行のコールバック */
		public string ValidationCallbackUrl;
		/** install時に必要になるDMM自前の環境ID. */
		internal string Environment;
		/** サンドボックスモードかどうか */
		public bool   IsSandbox;
		/** エミュレータかどうか */
		public bool   IsEmulator;
	};
}
