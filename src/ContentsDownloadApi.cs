/*
 * Requests contents_download and handles its one reply: the handler is added to
 * HttpManager.OnLoadComplete before the request and removed inside the handler, so each PostData
 * gets one callback. On success the parsed DownloadInfo is stored and the download scene loaded;
 * every failure ends in a popup whose button returns to the start scene.
 */
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine;

/// <summary>
/// Fetches the content download list into ApiCommonDto.downloadInfo, then loads the download
/// scene.
/// </summary>
public class ContentsDownloadApi : SingletonMonoBehaviourFast<ContentsDownloadApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("api_name", "contents_download");

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        // Removed at once so that replies to later requests do not reach this handler.
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;

        // A failed call, a null entity or data that does not parse all fall through to the generic
        // popup; a non-zero errorCode shows the server's message instead and returns.
        if (result && entity != null) {
            if (entity.errorCode == "0") {
                try {
                    ApiCommonDto.downloadInfo = JsonUtility.FromJson<ApiCommonDto.DownloadInfo>(entity.data);
                    isApiOk = true;
                } catch (System.Exception e) {
                    Debug.LogError(e.Message);
                }
            } else {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError, null, true);
                return;
            }
        }

        if (isApiOk) {
            SceneLoadManager.ApiToLoadScene();
        } else {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                "確認",
                "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
                CallbackError,
                null,
                true);
        }
    }

    /// <summary>
    /// Without the list nothing can be downloaded: back to the title.
    /// </summary>
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        NextSceneManager._nextSceneName = "SCENE_START";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }
}
