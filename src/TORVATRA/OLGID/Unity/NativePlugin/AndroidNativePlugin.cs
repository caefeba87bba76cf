using System;
using System.Collections.Generic;
using TORVATRA.Unity;
using TORVATRA.Unity.Json;
using TorvatraGameSdk;
using UniRx;
using UnityEngine;

namespace TORVATRA.OLGID.Unity.NativePlugin
{
    /// <summary>
    /// Android half of the game SDK's native bridge, on the scheme of OlgId.AndroidPlugin: each web
    /// view stores a subject under a fresh id and passes that id first to the Java object; the
    /// outcome comes back as JSON carrying the same id, to OnWebViewEvent. The getters read JSON
    /// from Java at once.
    /// </summary>
    public class AndroidNativePlugin : MonoBehaviour, INativePlugin
    {
        /// <summary>
        /// Set by Initialize; null before it.
        /// </summary>
        public static AndroidNativePlugin instance { get; private set; }

        AndroidJavaObject javaObject;

        /// <summary>
        /// Open web views keyed by subject id. An entry leaves when its outcome arrives or when the
        /// Java call throws.
        /// </summary>
        Dictionary<string, Subject<WebViewEvent>> webViews = new Dictionary<string, Subject<WebViewEvent>>();

        /// <summary>
        /// Makes the receiver object and its Java peer once; later calls do nothing.
        /// </summary>
        public static void Initialize()
        {
            if (instance != null)
            {
                return;
            }
            // The object's name is the Java side's address for answers, and it is kept across
            // scene loads so that answers to open web views still find it.
            var go = new GameObject("TORVATRA.OLGID.Unity.NativePlugin.AndroidNativePlugin");
            DontDestroyOnLoad(go);
            var plugin = go.AddComponent<AndroidNativePlugin>();
            plugin.javaObject = new AndroidJavaObject("com.TORVATRA.Unity.sdk.AndroidNativePlugin", go.name);
            instance = plugin;
        }

        public IObservable<WebViewEvent> OpenWebViewAsObservable(WebViewPageKind kind, string url)
        {
            return Observable.Defer(() => {
                var subject = new Subject<WebViewEvent>();
                var subjectId = Guid.NewGuid().ToString("N");
                webViews.Add(subjectId, subject);
                try
                {
                    javaObject.Call("openWebView", subjectId, kind.ToString(), url);
                }
                catch (Exception ex)
                {
                    webViews.Remove(subjectId);
                    return Observable.Throw<WebViewEvent>(ex);
                }
                return subject.AsObservable();
            });
        }

        public void OpenGameStore()
        {
            javaObject.Call("openGameStore");
        }

        public void OpenMyGames()
        {
            javaObject.Call("openMyGames");
        }

        public void OpenCommunity()
        {
            javaObject.Call("openCommunity");
        }

        public void OpenInformation()
        {
            javaObject.Call("openInformation");
        }

        public void OpenTermsOfServiceView()
        {
            javaObject.Call("openTermsOfServiceView");
        }

        public void OpenUpgradeDialogForGuest()
        {
            javaObject.Call("openUpgradeDialogForGuest");
        }

        public LoginInfo loginInfo
        {
            get { return CallForJson<LoginInfo>("getLoginInfoAsJson"); }
        }

        public SdkSettings settings
        {
            get { return CallForJson<SdkSettings>("getSettingsAsJson"); }
        }

        public SocialApiInfo socialApiInfo
        {
            get { return CallForJson<SocialApiInfo>("getSocialApiInfoAsJson"); }
        }

        public CommunityInfo communityInfo
        {
            get { return CallForJson<CommunityInfo>("getCommunityInfoAsJson"); }
        }

        /// <summary>
        /// A null from Java gives default(T).
        /// </summary>
        T CallForJson<T>(string nativeMethodName)
        {
            var json = javaObject.Call<string>(nativeMethodName);
            return json == null ? default(T) : JsonMapper.ToObject<T>(json);
        }

        /// <summary>
        /// Reached only from native code by name: {"subjectId", "kind", "value"}. The outcome is
        /// the web view's one value, then it completes.
        /// </summary>
        void OnWebViewEvent(string jsonFromAndroid)
        {
            var msg = JsonMapper.ToObject<WebViewEventMessage>(jsonFromAndroid);
            TORVATRA.Unity.Logger.Log(LogType.Log, "web view " + msg.kind + " " + msg.value);

            Subject<WebViewEvent> subject;
            if (msg.subjectId == null || !webViews.TryGetValue(msg.subjectId, out subject))
            {
                return;
            }
            webViews.Remove(msg.subjectId);
            subject.OnNext(new WebViewEvent { kind = msg.kind, value = msg.value });
            subject.OnCompleted();
        }

        class WebViewEventMessage
        {
            public string subjectId;
            public WebViewEventKind kind;
            public string value;
        }
    }
}
