/*
 * Unity entry point that keeps one persistent instance of itself, the OpenAuth and OlgId wrappers,
 * and the shared Config. The first instance's Awake sets these up, marks the SDK initialized and
 * fires any pending Initialized handlers; until then the static accessors throw. Writing Config
 * starts the OLG ID client once every required field is set. Native code calls ReceiveTaskEvent
 * with JSON, which is unpacked into a TaskEventArgs and passed to the listeners registered through
 * RegisterTaskEventListener.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using TORVATRA.OLGID.Unity.Api;
using TORVATRA.OLGID.Unity.OlgId;
using TORVATRA.OLGID.Unity.Android.Sdk.Api.OpenSocial;

namespace TORVATRA.OLGID.Unity
{

	/// <summary>
	/// Dmmクラス
	/// 各機能ごとのクラスのインスタンスを保持して
	/// 各クラスからDllのメソッドを呼び出すメソッドを
	/// 簡略化したものを用意しています。
	/// </summary>
	[AddComponentMenu("Torvatra OlgId SDK")]
	public class Torvatra : MonoBehaviour
	{
		# region hybrid回線からunity回線へ移行(ios)によるDLL渡し仕様変更対応

		/// <summary>
		/// ダイアログ表示
		/// </summary>
		/// <param name="title">ダイアログのタイトル文字列</param>
		/// <param name="message">ダイアログのメッセージの文字列</param>
		///
		[DllImport("__Internal")]
		private static extern void showDialog(string title, string message);
		# endregion


        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static Torvatra _instance;

        /// <summary>
        /// 初期化完了イベントリスナー
        /// </summary>
        private static EventHandler _Initialize;

        /// <summary>
        /// アクセストークン登録
        /// </summary>
        private static TORVATRA.OLGID.Unity.Model.AccessToken _AccessToken;

        /// <summary>
        /// Written only through the Config property, whose setter is the only place that starts the
        /// client.
        /// </summary>
        private TORVATRA.OLGID.Unity.OlgId.Config config;

        /// <summary>
        /// 初期化完了しているかどうか
        /// </summary>
        public static bool isInitialized { get; private set; }

        /// <summary>
        /// 初期化完了イベントリスナー登録
        /// </summary>
        public static event EventHandler Initialized
        {
            // After initialization, a new handler is run at once with the instance instead of
            // being stored, so a late subscriber still gets exactly one call.
            add
            {
                if (isInitialized)
                {
                    value(_instance, EventArgs.Empty);
                }
                else
                {
                    _Initialize += value;
                }
            }
            remove
            {
                // Removal only affects a handler that is still waiting; a handler run during add
                // was never stored.
                _Initialize -= value;
            }
        }

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static Torvatra Instance
        {
            get
            {
                // The same check guards all three accessors; isInitialized becomes true only in
                // the first Awake.
                if (!isInitialized)
                {
                    throw new InvalidOperationException("TORVATRA SDK is not initialized");
                }
                return _instance;
            }
        }

        /// <summary>
        /// Open認証のインスタンス取得
        /// </summary>
        public static TorvatraOpenAuth OpenAuth
        {
            get
            {
                if (!isInitialized)
                {
                    throw new InvalidOperationException("TORVATRA SDK is not initialized");
                }
                return _TorvatraOpenAuth;
            }
        }

        /// <summary>
        /// OLG-IDのインスタンス取得
        /// </summary>
        public static TorvatraOlgId OlgId
        {
            get
            {
                if (!isInitialized)
                {
                    throw new InvalidOperationException("TORVATRA SDK is not initialized");
                }
                return _TorvatraOlgId;
            }
        }

        /// <summary>
        /// シングルトンために作成したインスタンスを保持
        /// </summary>
        private static TorvatraOpenAuth _TorvatraOpenAuth;

        /// <summary>
        /// シングルトンために作成したインスタンスを保持
        /// </summary>
        private static TorvatraOlgId _TorvatraOlgId;

        /// <summary>
        /// イベントリスナー(ネイティブからコールバックが呼ばれたときに発行
        /// </summary>
        private static TaskEventHandler _TaskEventListener;


        /// <summary>
        /// The first Awake wins. A later Torvatra component returns early, is not marked
        /// persistent, and receives nothing.
        /// </summary>
        void Awake()
        {

            if (_instance != null)
            {
                // 多重読み込みチェック
                return;
            }
            // シーン変更での破棄を防止
            DontDestroyOnLoad(gameObject);
            // SDK初期化
            // オブジェクトの生成
            _instance = this;
            // The wrappers are created before isInitialized becomes true, so the OpenAuth and
            // OlgId accessors never return null once they stop throwing.
            _TorvatraOpenAuth = new TorvatraOpenAuth();
            _TorvatraOlgId = new TorvatraOlgId();
            // 初期化完了しFlagをセット
            isInitialized = true;
            // リスナーに初期化完了を通知
            if (_Initialize != null)
            {
                // The list is cleared after firing so the delegates are not kept. From this point
                // on, the add accessor calls new handlers itself.
                _Initialize(this, EventArgs.Empty);
                _Initialize = null;
            }
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }



        internal TORVATRA.OLGID.Unity.OlgId.Config Config
        {
            get
            {
                return config;
            }
            set
            {
                // The value is stored even when fields are missing, so callers can fill Config in
                // several read-modify-write steps, each passing through here.
                config = value;

                // Seven strings are checked, for null only. After callInitializeOlgId alone
                // ClientId is still null, so nothing starts, while empty strings pass the check.
                // OAuthSignaturePublicKey and Environment are not checked.
                if (config.AppId != null
                    && config.ConsumerKey != null
                    && config.ConsumerSecret != null
                    && config.ClientId != null
                    && config.ClientSecret != null
                    && config.RedirectUrl != null
                    && config.ValidationCallbackUrl != null)
                {
                    // Runs on every qualifying assignment, so each later write to Config calls
                    // Client.Initialize again.
                    TORVATRA.OLGID.Unity.OlgId.Client.Initialize(config);
                }
            }
        }

        public static void RegisterTaskEventListener(TaskEventHandler listener)
        {
            // Delegates combine, so a handler registered twice receives every event twice, and one
            // Unregister removes only one of the copies.
            _TaskEventListener += listener;
        }

        public static void UnregisterTaskEventListener(TaskEventHandler listener)
        {
            _TaskEventListener -= listener;
        }

        public static void callShowDialog(string title, string message)
        {
            showDialog(title, message);
        }

        /// <summary>
        /// ネイティブから返されたものを各種イベントに合わせてコールバック
        /// </summary>
        /// <param name="json">The json.</param>
        private void ReceiveTaskEvent(string json)
        {

            // methodType and eventType must be JSON integers, and they are cast straight to the
            // enums without any range check.
            var jsonData = TORVATRA.Unity.Json.JsonMapper.ToObject(json);
            var methodType = (TaskEventMethodType)(int)jsonData["methodType"];
            var eventType = (TaskEventType)(int)jsonData["eventType"];
            var result = jsonData["result"];
            var error = (string)jsonData["error"];


            // Unity上リスナーに返却する値を保持するオブジェクト
            var ev = new TaskEventArgs(methodType, eventType);

            // The result becomes a plain CLR value chosen by its JSON type: 42 becomes an int,
            // "abc" becomes a string, and an object stays as JsonData.
            if (result != null)
            {
                object data = null;
                if (result.IsString)
                {
                    data = (string)result;
                }
                else if (result.IsInt)
                {
                    data = (int)result;
                }
                else if (result.IsDouble)
                {
                    data = (double)result;
                }
                else if (result.IsBoolean)
                {
                    data = (bool)result;
                }
                else if (result.IsObject)
                {
                    data = result;
                }
                else if (result.IsArray)
                {
                    // Arrays become a string[] built from each element's ToString; for example,
                    // ["a","b"] gives two strings.
                    data = result.Cast<TORVATRA.Unity.Json.JsonData>().Select(d => d.ToString()).ToArray();
                }

                // If result has a JSON type that none of the branches match, the key is still set,
                // with a null value.
                ev.Parameters["result"] = data;
            }

            if (error != null)
            {
                // The error is kept as text; TaskEventArgs.Error wraps it in an Exception when
                // read.
                ev.Parameters["error"] = error;
            }

            // Listeners run in the order they were registered; if none is registered, the event is
            // dropped.
            if (_TaskEventListener != null)
            {
                // 登録されているイベントリスナーにイベントを通知
                _TaskEventListener(this, ev);
            }
        }
    }

    /// <summary>
    /// Carries one native callback to listeners: the method and event types, plus a parameter map
    /// filled by ReceiveTaskEvent.
    /// </summary>
    public class TaskEventArgs : EventArgs
    {

        /// <summary>
        /// ネイティブから返された結果からTaskEventArgsを作成する
        /// </summary>
        /// <param name="methodType">The method_type.</param>
        /// <param name="eventType">The event_type.</param>
        public TaskEventArgs(TaskEventMethodType methodType, TaskEventType eventType)
        {
            this.MethodType = methodType;
            this.EventType = eventType;
            this.Parameters = new System.Collections.Generic.Dictionary<string, object>();
        }

        /// <summary>
        /// メソッドタイプを返す
        /// </summary>
        public TaskEventMethodType MethodType { get; private set; }
        /// <summary>
        /// イベントタイプを返す
        /// </summary>
        public TaskEventType EventType { get; private set; }
        
        /// <summary>
        /// Only SDK code can reach this map; listeners read it through Result and Error.
        /// </summary>
        internal System.Collections.Generic.IDictionary<string, object> Parameters { get; private set; }

        /// <summary>
        /// 結果をオブジェクトの形で返す
        /// </summary>
        /// <value>The result.</value>
        public object Result
        {
            get
            {
                object v;
                // Returns null both when no result was sent and when the result's JSON type
                // matched no conversion.
                if (this.Parameters.TryGetValue("result", out v))
                {
                    return v;
                }
                else
                {
                    return null;
                }
            }
        }

        public Exception Error
        {
            get
            {
                object v;
                // A new Exception is built on every read, so two reads give distinct objects with
                // the same message.
                if (this.Parameters.TryGetValue("error", out v))
                {
                    // エラーメッセージの形式に変更
                    return new Exception((string)v);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
