using System;

namespace TORVATRA.OLGID.Unity.Model
{
	/// <summary>
	/// アクセストークンデータクラス
	/// </summary>
	[Serializable]
	public class AccessToken{

		/// <summary>
		/// アクセストークン
		/// </summary>
		public string accessToken;

		/// <summary>
		/// リフレッシュトークン
		/// </summary>
		public string refreshToken;

		/// <summary>
		/// 期限
		/// </summary>
		public int expiresIn;

		/// <summary>
		/// IDトークン
		/// </summary>
		public string idToken;

		/// <summary>
		/// Readable only inside the class. The nonce setter is its only writer.
		/// </summary>
		private string _nonce;

		/// <summary>
		/// IDTokenに含まれるnonce
		/// </summary>
		public string nonce {
			set {
				// A null is ignored, so an earlier nonce stays.
				if (value != null) {
					this._nonce = value;
				}
			}
		}

		/// <summary>
		// 返却するscopeのリスト
		/// </summary>
		public string scope;

		/// <summary>
		// issuerを表すHttpsのURI
		/// </summary>
		public string iss;

		public string userId;
		/// <summary>
		///  clientのidなのかな？
		/// </summary>
		public string aud;
		/// <summary>
		/// 有効期限
		/// </summary>
		public int exp;
		/// <summary>
		/// Unix時間で表した現在時刻
		/// </summary>
		public int iat;
	}
}
