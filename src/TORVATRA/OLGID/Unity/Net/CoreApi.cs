using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UniRx;
using UnityEngine.Networking;

namespace TORVATRA.OLGID.Unity.Net
{
	/// <summary>
	/// The SDK's HTTP core: OAuth 1.0 (HMAC-SHA1) signed form POSTs through the engine's web
	/// request, answered on the frame loop.
	/// </summary>
	internal static class CoreApi
	{
		/// <summary>
		/// POSTs postData as a form to url, with the extra request headers. TwoLegged signs with the
		/// consumer, ThreeLegged also with the access token, Container signs with the consumer on
		/// behalf of the user (xoauth_requestor_id) of the app (opensocial_app_id); None does not
		/// sign. The tag names the request for the caller. A network failure is an error; any HTTP
		/// status is a result (statusCode and rc both hold it).
		/// </summary>
		internal static IObservable<MakeRequestResult> PostMakeRequestAsObservable(string tag, string url,
			Dictionary<string, string> postData, Dictionary<string, string> headers, OAuthKind oauthKind,
			OAuthParams oauthParams, string requestorId, OlgId.Config config)
		{
			return Observable.Create<MakeRequestResult>(observer => {
				var body = (postData ?? new Dictionary<string, string>()).ToList();
				if (oauthKind == OAuthKind.Container)
				{
					body.Add(new KeyValuePair<string, string>("xoauth_requestor_id", requestorId));
					body.Add(new KeyValuePair<string, string>("opensocial_app_id", config.AppId));
				}
				var request = UnityWebRequest.Post(url, string.Join("&", body.Select(p => Escape(p.Key) + "=" + Escape(p.Value))));
				if (headers != null)
				{
					foreach (var header in headers)
						request.SetRequestHeader(header.Key, header.Value);
				}
				if (oauthKind != OAuthKind.None)
				{
					request.SetRequestHeader("Authorization", Authorization(url, body, oauthKind, oauthParams));
				}
				request.SendWebRequest().completed += _ => {
					if (request.isNetworkError)
					{
						observer.OnError(new Exception(request.error));
						return;
					}
					observer.OnNext(new MakeRequestResult {
						statusCode = (int)request.responseCode,
						rc = (int)request.responseCode,
						body = request.downloadHandler.text,
						headers = request.GetResponseHeaders(),
					});
					observer.OnCompleted();
				};
				return request;
			});
		}

		/// <summary>
		/// The OAuth header: the oauth_ parameters, the form and the query are signed together.
		/// </summary>
		static string Authorization(string url, List<KeyValuePair<string, string>> body, OAuthKind oauthKind, OAuthParams oauthParams)
		{
			var oauth = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("oauth_consumer_key", oauthParams.consumerKey),
				new KeyValuePair<string, string>("oauth_nonce", Guid.NewGuid().ToString("N")),
				new KeyValuePair<string, string>("oauth_signature_method", "HMAC-SHA1"),
				new KeyValuePair<string, string>("oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()),
				new KeyValuePair<string, string>("oauth_version", "1.0"),
			};
			var tokenSecret = "";
			if (oauthKind == OAuthKind.ThreeLegged)
			{
				oauth.Add(new KeyValuePair<string, string>("oauth_token", oauthParams.accessToken.Token));
				tokenSecret = oauthParams.accessToken.TokenSecret;
			}
			var uri = new Uri(url);
			var query = uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(x => x.Split(new[] { '=' }, 2))
				.Select(x => new KeyValuePair<string, string>(Uri.UnescapeDataString(x[0]), x.Length > 1 ? Uri.UnescapeDataString(x[1]) : ""));
			var normalized = string.Join("&", oauth.Concat(body).Concat(query)
				.Select(p => Escape(p.Key) + "=" + Escape(p.Value)).OrderBy(x => x, StringComparer.Ordinal));
			var baseString = "POST&" + Escape(uri.Scheme + "://" + uri.Authority + uri.AbsolutePath) + "&" + Escape(normalized);
			using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(oauthParams.consumerSecret) + "&" + Escape(tokenSecret))))
			{
				oauth.Add(new KeyValuePair<string, string>("oauth_signature", Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)))));
			}
			return "OAuth " + string.Join(", ", oauth.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));
		}

		static string Escape(string value)
		{
			return Uri.EscapeDataString(value ?? "");
		}
	}
}
