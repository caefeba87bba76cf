using System;

namespace TORVATRA.OLGID.Unity.Model
{
    /// <summary>
    /// セッション情報のデータクラス
    /// </summary>
    [Serializable]
    public class SessionInfo
    {

        /// <summary>
        /// ユニークセッションID
        /// </summary>
        public string uniqueId;

        /// <summary>
        /// セキュアセッションID
        /// </summary>
        public string secureId;
    }
}
