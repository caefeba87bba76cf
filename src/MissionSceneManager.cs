/*
 * Starts the mission scene. It places the shared objects and starts the base BGM. When
 * ApiCommonDto.userMissionInfo holds data, it updates the menu badge, builds the header from
 * user_info and opens MissionView on the MISSION tab. Without that data it shows an error popup
 * whose callback is ApiCommonDto.DataLoadError.
 */
using UnityEngine;
using Entity;
using Manager;

public class MissionSceneManager : SingletonMonoBehaviourFast<MissionSceneManager>
{
    // Use this for initialization
    void Start()
    {
        //GameObjectを配置
        SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

        //BGM再生
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, Definition.CueName_CS_BGM_Base, 1001);

        if (ApiCommonDto.userMissionInfo != null)
        {
            //グローバルメニューのバッジを更新する
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();

            //ヘッダーオブジェクトを設置
            SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userMissionInfo.user_info);
            //ミッション一覧配置
            SingletonMonoBehaviourFast<MissionView>.Instance.Init(MissionView.PANEL_STATE_ID.MISSION);

        }
        else
        {

            // データ取得出来ないのでエラー
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError);

        }

    }

}
