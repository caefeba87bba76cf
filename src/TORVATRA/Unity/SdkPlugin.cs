/*
 * Offers the SDK to game code as a static facade over the Android native plugin. Page-opening
 * calls forward straight to nativeBridge, and the web-view pages return a WebViewEvent observable.
 * Settings are read from the bridge once and cached, while login info comes from the bridge until
 * UpdateSecurityToken stores a local copy. On its first call, Initialize sets up JSON mapping,
 * sends prefixed SDK log entries to the Unity console and initializes the native plugin; later
 * calls do nothing.
 */
using TORVATRA.OLGID.Unity.NativePlugin;
using System;
using System.Linq;
using UniRx;
using UniRx.Diagnostics;
using UnityEngine;
using TORVATRA.OLGID.Unity;
using TorvatraGameSdk;

namespace TORVATRA.Unity
{
    public static class SdkPlugin
    {
        /// <summary>
        /// Null until UpdateSecurityToken stores a copy; while it is null, loginInfo reads the
        /// bridge's value instead.
        /// </summary>
        static LoginInfo? _loginInfo;
        /// <summary>
        /// Becomes true after the first InitializeIfNeeded call, so the setup steps run only once.
        /// </summary>
        static bool _initialized;

        /// <summary>
        /// プラグインを初期化
        /// </summary>
        public static void Initialize()
        {
            InitializeIfNeeded();
        }

        /// <summary>
        /// プロフィールページを開く
        /// </summary>
        public static IObservable<WebViewEvent> OpenProfileViewAsObservable()
        {
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Profile, null);
        }

        /// <summary>
        /// お問い合わせページを開く
        /// </summary>
        public static IObservable<WebViewEvent> OpenSupportViewAsObservable()
        {
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Support, null);
        }

        /// <summary>
        /// お問い合わせ一覧ページを開く
        /// </summary>
        public static IObservable<WebViewEvent> OpenInquiryViewAsObservable()
        {
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Inquiry, null);
        }

        /// <summary>
        /// 設定ページを開く
        /// </summary>
        public static IObservable<WebViewEvent> OpenSettingsViewAsObservable()
        {
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Settings, null);
        }

        /// <summary>
        /// 招待ページを開く
        /// </summary>
        public static IObservable<WebViewEvent> OpenInviteViewAsObservable()
        {
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Invite, null);
        }

        /// <summary>
        /// 支払い画面を開く
        /// </summary>
        /// <param name="payment">支払い情報</param>
        public static IObservable<WebViewEvent> OpenPaymentViewAsObservable(Payment payment)
        {
            // Both checks throw before the bridge is reached, so no web view opens for a missing
            // payment or an empty transactionUrl.
            if (payment == null)
            {
                throw new ArgumentNullException("payment");
            }
            if (string.IsNullOrEmpty(payment.transactionUrl))
            {
                throw new ArgumentNullException("payment.transactionUrl must not be Null or Empty");
            }
            // Payment is the only page here that passes a URL; every other page passes null.
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Payment, payment.transactionUrl);
        }

        /// <summary>
        /// ポイント購入ページを開く
        /// </summary>
        public static IObservable<WebViewEvent> OpenChargePointViewAsObservable()
        {
            return nativeBridge.OpenWebViewAsObservable(WebViewPageKind.Point, null);
        }

        /// <summary>
        /// ゲームストアページを開く
        /// </summary>
        public static void OpenGameStore()
        {
            nativeBridge.OpenGameStore();
        }

        /// <summary>
        /// マイゲームページを開く
        /// </summary>
        public static void OpenMyGames()
        {
            nativeBridge.OpenMyGames();
        }

        /// <summary>
        /// コミュニティページを開く
        /// </summary>
        public static void OpenCommunity()
        {
            nativeBridge.OpenCommunity();
        }

        /// <summary>
        /// お知らせページを開く
        /// </summary>
        public static void OpenInfomation()
        {
            nativeBridge.OpenInformation();
        }

        /// <summary>
        /// 利用規約ページを開く
        /// </summary>
        public static void OpenTermsOfServiceView()
        {
            nativeBridge.OpenTermsOfServiceView();
        }

        /// <summary>
        /// ゲストユーザー向けのアップグレードダイアログを開く
        /// </summary>
        public static void OpenUpgradeDialogForGuest()
        {
            nativeBridge.OpenUpgradeDialogForGuest();
        }

        internal static LoginInfo loginInfo {
            get {
                // Returns the stored copy once one exists; until then, each read asks the bridge
                // again.
                return _loginInfo ?? nativeBridge.loginInfo;
            }
            private set {
                _loginInfo = value;
            }
        }

        internal static void UpdateSecurityToken(SecurityToken securityToken)
        {
            // Keeps userId, exploitId and accessToken from the current value and swaps in the new
            // token; after this, loginInfo no longer reads the bridge, so later bridge changes are
            // not seen.
            _loginInfo = new LoginInfo(loginInfo.userId, loginInfo.exploitId, loginInfo.accessToken, securityToken);
        }

        public static SdkSettings settings
        {
            get
            {
                // Fetched from the bridge on the first read and cached; if the bridge returns
                // null, the next read asks again.
                if (_settings == null)
                {
                    _settings = nativeBridge.settings;
                }
                return _settings;
            }
        }

        static SdkSettings _settings = null;

        internal static SocialApiInfo socialApiPath
        {
            get
            {
                // Unlike settings, socialApiPath and communityInfo are not cached; each read asks
                // the bridge.
                return nativeBridge.socialApiInfo;
            }
        }

        /// <summary>
        /// デバイスにインストールされているコミュニティアプリに関する情報（バージョン情報、ダウンロードページへのURLなど）を取得する。
        /// </summary>
        public static CommunityInfo communityInfo
        {
            get
            {
                return nativeBridge.communityInfo;
            }
        }

        internal static INativePlugin nativeBridge
        {
            // Every bridge call in this class goes through AndroidNativePlugin.instance.
            get { return AndroidNativePlugin.instance; }
        }

        static void InitializeLogger()
        {
            // Subscribes to the shared log stream; it runs once because only InitializeIfNeeded
            // calls it.
            Logger.logStream
                .Where(x =>
                {  // 本番環境であればLogTypeがLogのログは表示しない
                    // Warnings and errors always pass, but LogType.Log entries pass only in a
                    // sandbox or non-product setting. Because settings is read for each entry, the
                    // first entry triggers the bridge fetch.
                    return x.LogType != LogType.Log
                    || settings.IsSandbox() == true
                    || settings.IsProduct() == false;
                })
                .Select(x =>
                {
                    // Copies every field of the entry and only prefixes the message, so the
                    // console tags the output as coming from the plugin.
                    var newEntry = new LogEntry(
                    x.LoggerName, x.LogType, x.Timestamp, "[TORVATRA SDK Plugin]: " + x.Message, 
                    x.Context, x.Exception, x.StackTrace, x.State);
                    return newEntry;
                })
                .LogToUnityDebug();
        }

        static void InitializeIfNeeded()
        {
            if (!_initialized)
            {
                // JSON mapping and the logger are set up before the native plugin initializes, so
                // any entry logged during that step is already filtered and printed.
                JsonMapperSettings.Initialize();
                InitializeLogger();
                AndroidNativePlugin.Initialize();
            }
            _initialized = true;
        }
    }
}
