/*
 * Builds file system paths under Application.persistentDataPath for imported and downloaded
 * bundles. The download path can be overridden by assigning the static downloadPath field, which
 * GetDownloadPath checks on each call.
 */
using UnityEngine;

namespace Helper
{
    public class StreamingAssetsHelper : MonoBehaviour
    {
        /// <summary>
        /// AssetbundleのインポートPathを取得(PersistentPath基準).
        /// </summary>
        /// <param name="isRead">スキーマ付き.基本不使用</param>
        /// <returns></returns>
        public static string GetStreamingPath(bool isRead = false)
        {
            string persistentPath = string.Empty;
            // The path climbs one level above persistentDataPath and has no trailing slash, unlike
            // the default in GetDownloadPath.
            persistentPath = Application.persistentDataPath + "/../Library/Assets";
            if (isRead)
            {
                persistentPath = "file://" + persistentPath;
            }
            return persistentPath;
        }

        /// <summary>
        /// ダウンロードバンドル保存先.
        /// ※AssetDownloader.cs最終処理で使用.
        /// </summary>
        public static string downloadPath = string.Empty;
        /// <summary>
        /// ダウンロードバンドル保存先を取得.
        /// </summary>
        /// <returns></returns>
        public static string GetDownloadPath()
        {
            string persistentPath = string.Empty;
            // Any value other than string.Empty is returned as it is; a null also differs from
            // string.Empty, so null would be returned.
            if (StreamingAssetsHelper.downloadPath != string.Empty)
            {
                persistentPath = StreamingAssetsHelper.downloadPath;
            }
            else
            {
                persistentPath = Application.persistentDataPath + "/../Library/";
            }
            return persistentPath;
        }
    }
}
