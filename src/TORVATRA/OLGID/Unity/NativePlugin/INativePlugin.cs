using System;
using TORVATRA.Unity;
using TorvatraGameSdk;

namespace TORVATRA.OLGID.Unity.NativePlugin
{
    /// <summary>
    /// The game SDK's native side as SdkPlugin uses it: platform pages, and what the native SDK
    /// knows of the login and the platform. A web view's outcome arrives through subscription;
    /// the getters answer at once.
    /// </summary>
    public interface INativePlugin
    {
        IObservable<WebViewEvent> OpenWebViewAsObservable(WebViewPageKind kind, string url);
        void OpenGameStore();
        void OpenMyGames();
        void OpenCommunity();
        void OpenInformation();
        void OpenTermsOfServiceView();
        void OpenUpgradeDialogForGuest();
        LoginInfo loginInfo { get; }
        SdkSettings settings { get; }
        SocialApiInfo socialApiInfo { get; }
        CommunityInfo communityInfo { get; }
    }
}
