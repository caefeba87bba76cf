/*
 * Static entry point for the game ID SDK. Initialize must run once first, because NativePlugin
 * throws until it has. Login, Logout, PostMakeRequest and OpenPaymentConfirmView then build UniRx
 * observables that chain native plugin calls. In emulator mode, login and logout skip the native
 * login and logout steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using TORVATRA.OLGID.Unity;
using TORVATRA.OLGID.Unity.Net;
using TORVATRA.OLGID.Unity.OlgId;
using TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial.Payment;

namespace TORVATRA.OLGID.Unity.OlgId
{
    public static class Client
    {
		#region Public

		public static void Initialize(Config config)
		{
			// A second Initialize only logs a warning and keeps the first configuration.
			if (initialized)
			{
				Debug.LogWarning(typeof(Client).FullName + " has been already initialized");
				return;
			}
			
			// A null or empty environment defaults to Production.
			if (string.IsNullOrEmpty(config.Environment))
			{
				config.Environment = Environment.Production;
			}
			AndroidPlugin.Initialize(config);
			
			Client.config = config;
			initialized = true;
		}
		
		/// <summary>
		/// ログインを行います。
		/// ログインが完了されるとゲームID（OLG_ID）を取得して返します。
		/// 
		/// エラー発生時は UniRx.IObservableの onErrorから
		/// Client.LoginExceptionオブジェクトを取得できます。
		/// </summary>
		/// <returns>Login result.</returns>
		/// <param name="postData">ログインに連動して処理したい情報を送ることが可能です。</param>
		public static IObservable<LoginResult> Login(Dictionary<string, string> postData = null)
		{
			// In emulator mode, login goes straight to configuring the SDK and fetching the ID.
			if (config.IsEmulator) {
				return GetTorvatraGamesId (postData);
			}
			// When already logged in, an expired access token is refreshed and its expiration
			// extended. If the refresh token has also expired, the client logs out and logs in
			// again. A valid token counts as success. After that come SDK configuration, the
			// internal session, and the ID fetch, with profile registration and a retry if no
			// profile exists.
			return NativePlugin.Login()
				// ログイン失敗時にトークンが残っている場合はログアウト処理をかける
					.Catch((AlreadyLoggedInException ex) => {
					if (NativePlugin.IsAccessTokenExpired()) {
						return NativePlugin.UpdateAccessToken()
							.SelectMany(NativePlugin.ExpandAccessTokenExpirationDate())
							.Catch((RefreshTokenExpiredException _) => {
								return NativePlugin.Logout().SelectMany(NativePlugin.Login());
							});
					}
					return Observable.Return(new ResultMessage { resultKind = ResultKind.Succeeded });
				})
				.SelectMany(NativePlugin.ConfigureSDK())
				.SelectMany(NativePlugin.PublishInternalSession())
					.SelectMany(NativePlugin.GetOlgId(postData).Catch((ProfileNotRegisteredException ex) => {
						// プロフィール未設定時に、プロフィール入力UIを表示
						return NativePlugin.RegisterProfile().SelectMany(NativePlugin.GetOlgId(postData));
					}))
				.Select(x => new LoginResult { OlgId = x.olgId, CallbackStatusCode = x.callbackStatusCode, CallbackResponseBody = x.callbackResponseBody });
		}

		public static IObservable<LoginResult> GetTorvatraGamesId(Dictionary<string, string> postData = null)
		{
			return NativePlugin.ConfigureSDK()
				.SelectMany(NativePlugin.GetOlgId(postData))
				.Select(x => new LoginResult { OlgId = x.olgId, CallbackStatusCode = x.callbackStatusCode, CallbackResponseBody = x.callbackResponseBody });
		}
		
        /// <summary>
        /// ログアウトを行います。
        /// 
        /// </summary>
        /// <returns>The logout.</returns>
        public static IObservable<LogoutResult> Logout()
		{
			// In emulator mode, logout succeeds at once without contacting the plugin.
			if (Config.IsEmulator) {
				return Observable.Return (new LogoutResult ());
			}
			return NativePlugin.Logout().Select(x => new LogoutResult());
		}
		
		public static IObservable<MakeRequestResult> PostMakeRequest(string callbackUrl, Dictionary<string, string> postData)
		{
			if (!NativePlugin.IsLoggedIn())
			{
				return Observable.Throw<MakeRequestResult>(new InvalidOperationException("must be logged in"));
			}
			// Timeout sits before Retry, so each attempt gets its own 30 seconds. Retry(3)
			// subscribes at most three times in all, so a request can wait about 90 seconds before
			// the error arrives. Results are delivered on the main thread.
			return CoreApi.PostMakeRequestAsObservable(
					"",
					callbackUrl,
					postData,
					null,
					OAuthKind.Container,
					new OAuthParams{consumerKey = Config.ConsumerKey, consumerSecret = Config.ConsumerSecret},
					NativePlugin.GetExploitId(),
					Config
				)
				.Timeout(TimeSpan.FromSeconds(30))
				.Retry (3)
				.Select(x => new MakeRequestResult(x))
				.ObserveOnMainThread()
			;
		}

		public static IObservable<PaymentConfirmResult> OpenPaymentConfirmView(TorvatraPaymentResponse payment)
		{
			if (!NativePlugin.IsLoggedIn())
			{
				return Observable.Throw<PaymentConfirmResult>(new InvalidOperationException("must be logged in"));
			}
			if (payment == null)
			{
				return Observable.Throw<PaymentConfirmResult>(new ArgumentNullException("TorvatraPaymentResponse parameter is null"));
			}

			// The dialog's result kind is cast to int for PaymentConfirmResult.
			return NativePlugin.OpenPaymentDialog (payment.PaymentId, payment.TransactionUrl)
				.Select (result => new PaymentConfirmResult ((int)result.kind, result.paymentId, result.errorKind));
		}

		#endregion

		#region Internal

		public static Config Config
		{
			get { return config; }
		}
		
		public static INativePlugin NativePlugin
		{
			get {
				// Guards every native call, so any use before Initialize throws
				// InvalidOperationException.
				if (!initialized)
				{
					throw new InvalidOperationException(typeof(Client).FullName + " is not initialized");
				}
				return AndroidPlugin.Instance;
			}
		}
		
		#endregion

		#region Private
		
		static Config config;
		/// <summary>
		/// Once set, this flag is never reset, so Initialize takes effect only once.
		/// </summary>
		static bool initialized = false;
		
		#endregion
    }
}
