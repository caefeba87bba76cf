/* Stand-in for the platform SDK's native side: the iOS functions that the SDK reaches through
   DllImport("__Internal"). Each function hands its name and string arguments to the dispatcher
   that the host registers (StandIn.NativeSide), which answers as the sign-in service would. */
#include <stddef.h>

typedef void (*standin_dispatch)(const char *function, const char *a, const char *b, const char *c);
static standin_dispatch g_dispatch = NULL;

void standin_set_dispatch(standin_dispatch dispatch) { g_dispatch = dispatch; }

static void call(const char *function, const char *a, const char *b, const char *c)
{
    if (g_dispatch) g_dispatch(function, a ? a : "", b ? b : "", c ? c : "");
}

void initLoginSDK(const char *clientId, const char *clientSecret, const char *redirectUrl, int urlType, int domainType) { call("initLoginSDK", clientId, clientSecret, redirectUrl); }
void getAccessToken(const char *objectName, const char *methodName) { call("getAccessToken", objectName, methodName, NULL); }
void clearCookie(const char *objectName, const char *methodName) { call("clearCookie", objectName, methodName, NULL); }
void getCookies(const char *objectName, const char *methodName) { call("getCookies", objectName, methodName, NULL); }
void startAuthWithAuthorizationViewType(int viewType, const char *objectName, const char *methodName) { call("startAuthWithAuthorizationViewType", objectName, methodName, NULL); }
void getRefreshToken(const char *objectName, const char *methodName) { call("getRefreshToken", objectName, methodName, NULL); }
void getSessionId(const char *objectName, const char *methodName) { call("getSessionId", objectName, methodName, NULL); }
void startMemberPage(const char *objectName, const char *methodName) { call("startMemberPage", objectName, methodName, NULL); }
void registerMember(const char *objectName, const char *methodName) { call("registerMember", objectName, methodName, NULL); }
void logout(const char *objectName, const char *methodName) { call("logout", objectName, methodName, NULL); }
void initOlgIdSDK(const char *gameserverUrl, const char *consumerKey, const char *consumerSecret, const char *appId, const char *publicKey, int modeType, int domainType) { call("initOlgIdSDK", gameserverUrl, appId, NULL); }
void getOlgId(const char *objectName, const char *methodName) { call("getOlgId", objectName, methodName, NULL); }
void showDialog(const char *title, const char *message) { call("showDialog", title, message, NULL); }
