using System;

namespace TORVATRA.OLGID.Unity.Model
{
	/// <summary>
	/// エラー情報クラス
	/// </summary>
	[Serializable]
	public class TorvatraError {

		/// <summary>
		/// ユーザー向けエラーメッセージ
		/// </summary>
		public string errorUserDescription;

		/// <summary>
		/// システム向けエラーメッセージ
		/// </summary>
		public string errorSystemDescription;
	}
}
