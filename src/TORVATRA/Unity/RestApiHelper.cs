/*
 * Sends the platform's REST calls. Each Request method gives a verb, a path under the API endpoint
 * and an optional body to Send. Send builds the request at subscription and uses Parse to turn the
 * answer into entries. Nothing goes out until subscription, and each subscription sends the
 * request again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORVATRA.Unity.Json;
using UniRx;
using UnityEngine.Networking;

namespace TORVATRA.Unity
{
    /// <summary>
    /// The platform's REST API. Each request goes to the social API address that the native SDK
    /// gives (SdkPlugin.socialApiPath), as the signed-in user (SdkPlugin.loginInfo: the access
    /// token as a bearer, the security token as st), with a JSON body. The answer's entries come
    /// back as one RestApiResult on the frame loop; a failed request or an HTTP error status is an
    /// error.
    /// </summary>
    public static class RestApiHelper
    {
        public static class Request
        {
            /// <summary>
            /// プロフィール取得
            /// </summary>
            public static IObservable<RestApiResult<Person>> GetMyProfile(Dictionary<string, string> query)
            {
                // A GET has no body, so no upload handler is made and only the query (with st) is
                // sent.
                return Send<Person>("GET", "/people/@me/@self", query, null);
            }

            /// <summary>
            /// 決済登録（返る決済に paymentId と transactionUrl が入る）
            /// </summary>
            public static IObservable<RestApiResult<Payment>> PostPayment(Payment payment, Dictionary<string, string> query)
            {
                return Send<Payment>("POST", "/payment/@me/@self/@app", query, payment);
            }

            /// <summary>
            /// テキスト検閲登録
            /// </summary>
            public static IObservable<RestApiResult<UserText>> PostInspection(string data, Dictionary<string, string> query)
            {
                return Send<UserText>("POST", "/inspection/@app", query, new Dictionary<string, string> { { "data", data } });
            }

            /// <summary>
            /// テキスト検閲更新
            /// </summary>
            public static IObservable<RestApiResult<Unit>> PutInspection(string textId, string data)
            {
                // textId is escaped into the path, and a null one leaves the path ending in a
                // slash. There is no caller query, so the URL carries st alone when there is a
                // security token.
                return Send<Unit>("PUT", "/inspection/@app/" + Uri.EscapeDataString(textId ?? ""), null, new Dictionary<string, string> { { "data", data } });
            }
        }

        static IObservable<RestApiResult<T>> Send<T>(string method, string path, Dictionary<string, string> query, object body)
        {
            // Deferred, so a missing login or address reaches the subscriber as an error.
            return Observable.Defer(() => {
                // Both are read at subscription, not at the call, so an observable made before
                // login uses the login that is current when it is subscribed.
                var api = SdkPlugin.socialApiPath;
                var login = SdkPlugin.loginInfo;
                // This is a copy, so adding st leaves the caller's dictionary unchanged; with a
                // null query it starts empty.
                var parameters = new Dictionary<string, string>(query ?? new Dictionary<string, string>());
                if (login.securityToken != null)
                {
                    // Set by key, so it overwrites any st the caller passed.
                    parameters["st"] = login.securityToken.st;
                }
                var url = api.scheme + "://" + api.host + api.endpoint + path;
                if (parameters.Count > 0)
                {
                    // Keys and values are escaped, and a null value goes as an empty one. With no
                    // parameters, no question mark is added.
                    url += "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
                }
                var request = new UnityWebRequest(url, method, new DownloadHandlerBuffer(),
                    body == null ? null : new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonMapper.ToJson(body))));
                request.SetRequestHeader("Content-Type", "application/json");
                if (login.accessToken != null)
                {
                    request.SetRequestHeader("Authorization", "Bearer " + login.accessToken.accessToken);
                }
                return Observable.Create<RestApiResult<T>>(observer => {
                    request.SendWebRequest().completed += _ => {
                        // An HTTP error status such as 404 also goes to OnError, with the method
                        // and path in the message.
                        if (request.isNetworkError || request.isHttpError)
                        {
                            observer.OnError(new Exception(method + " " + path + ": " + request.error));
                            return;
                        }
                        RestApiResult<T> result;
                        try
                        {
                            // Parsing runs inside the completion callback; catching here hands a
                            // malformed answer to the subscriber as an error.
                            result = Parse<T>(request.downloadHandler.text);
                        }
                        catch (Exception ex)
                        {
                            observer.OnError(ex);
                            return;
                        }
                        observer.OnNext(result);
                        observer.OnCompleted();
                    };
                    return request;
                });
            });
        }

        static RestApiResult<T> Parse<T>(string text)
        {
            var result = new RestApiResult<T>();
            // An empty body, as a PUT may give, yields a result with no entries.
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            var json = JsonMapper.ToObject(text);
            if (!json.IsObject || !json.Keys.Contains("entry"))
            {
                return result;
            }
            var entry = json["entry"];
            // An entry that is neither an array nor an object, such as a string, leaves the list
            // empty.
            if (entry.IsArray)
            {
                for (int i = 0; i < entry.Count; i++)
                {
                    // Each element is written back to JSON and read again as T, which maps its
                    // fields onto T's.
                    result.entry.Add(JsonMapper.ToObject<T>(entry[i].ToJson()));
                }
            }
            else if (entry.IsObject)
            {
                result.entry.Add(JsonMapper.ToObject<T>(entry.ToJson()));
            }
            return result;
        }
    }
}
