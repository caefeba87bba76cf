/*
 * Plain data shapes for the OLG ID network layer: an OAuth kind, OAuth consumer credentials with
 * an access token, raw and parsed request results, and structs whose nested Result types mirror
 * API reply fields. Fields such as user_id keep their snake_case spelling; a serializer that
 * matches by field name would stop filling a renamed field.
 */
using System.Collections.Generic;

namespace TORVATRA.OLGID.Unity.Net
{
	///** Authentication Kinds */
	public enum OAuthKind
	{
		/// <summary>
		/// None is 0, so an unset OAuthKind means no authentication.
		/// </summary>
		None = 0,
		TwoLegged,
		ThreeLegged,
		Container,
	}

	/// <summary>
	/// OAuthパラメータ
	/// </summary>
	public struct OAuthParams
	{
		public string consumerKey;
		public string consumerSecret;
		public AccessToken accessToken;
	}

	/// <summary>
	/// リクエストで取得するデータ
	/// </summary>
	public struct RawResult
	{
		/// <summary>
		/// Keeps the body as raw bytes, while MakeRequestResult holds it as a string.
		/// </summary>
		public int StatusCode;
		public byte[] Body;
	}

	/// <summary>
	/// クライアントリクエスト結果
	/// </summary>
	public struct MakeRequestResult
	{
		public int statusCode;
		public int rc;
		public string body;
		/// <summary>
		/// This is null in a default-constructed struct until something assigns it.
		/// </summary>
		public Dictionary<string , string> headers;
	}

	/// <summary>
	/// APIリクエスト結果
	/// </summary>
	public struct UserStResult
	{
		public string code;
		public Result result;
		public struct Result
		{
			public string st;
		}
	}

	/// <summary>
	/// APiユーザチェックリザルト
	/// </summary>
	public struct UserCheckResult
	{
		public string code;
		/// <summary>
		/// Result is a struct, so reading it into a local copies it; changing the copy leaves this
		/// field unchanged.
		/// </summary>
		public Result result;
		public struct Result
		{
			public string user_id;
			public string oauth_token;
			public string oauth_token_secret;
			public string st;
		}
	}

	/// <summary>
	/// APIコンフィグ設定
	/// </summary>
	public struct ConfigGetResult
	{
		public string code;
		public Result result;
		public struct Result
		{
			public string site;
			public Title title;
			public WebView webview;
			public SocialApi social_api;
			public PortalApp portalapp;
			public Mente mente;
			public struct Mente
			{
				public int flag;
				public string message;
			}
			public struct PortalApp
			{
				public string rule;
			}
			public struct SocialApi
			{
				public string scheme;
				public string host;
				public string endpoint;
			}
			public struct Title
			{
				public string profile;
				public string setting;
				public string invite;
				public string inquiry;
				public string support;
				public string point;
				public string rule;
			}
			public struct WebView
			{
				public string profile;
				public string setting;
				public string invite;
				public string inquiry;
				public string support;
				public string point;
			}
		}
	}
}
