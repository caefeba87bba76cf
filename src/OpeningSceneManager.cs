/*
 * Steers the tutorial from the opening scene. Start either resumes after a return from another
 * scene, sending the tutorial step to UserTutorialUpdateApi, or calls NextLoad. NextLoad picks by
 * ApiCommonDto.deviceInfo.tutorial_id between offering the opening movie and moving to a story,
 * battle, gacha or quest scene. While the movie plays, Update polls the player to start its music
 * once and, when playback ends, sends the tutorial step. The static _updateFlag is set before each
 * story, battle or gacha move, so the next Start in this scene takes the resume path.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Entity;
using Manager;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using CRIWARE;

public class OpeningSceneManager : SingletonMonoBehaviourFast<OpeningSceneManager>
{

    /// <summary>
    /// Holds the CriManaMovieControllerForUI used by every movie action here.
    /// </summary>
    [SerializeField] private GameObject _OpeningMovieView;
    /// <summary>
    /// True from the moment a movie starts until it ends or is skipped. Update and the skip
    /// confirmation act only while it is set.
    /// </summary>
    private bool _isMovie = false;
    /// <summary>
    /// Set the first time the player reports Playing. Nothing here clears it, so the movie music
    /// starts only once for the life of this component.
    /// </summary>
    private bool _isMovieSound = false;
    /// <summary>
    /// Static, so it keeps its value across scene loads until Start reads it and clears it.
    /// </summary>
    public static bool _updateFlag = false;


    // Use this for initialization
    void Start()
    {

        //GameObjectを配置
        SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

        // Without device data no branch can run, so the scene stops at an error popup before
        // touching any sound.
        if (ApiCommonDto.deviceInfo == null) {

            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "取得データが見つかりません",
                                                                                            ApiCommonDto.DataLoadError);

            return;

        }

        //BGM切り替え
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.Stop((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, false, Definition.CueName_CS_BGM_Base);

        //遷移先から戻ってきたら
        if (_updateFlag) {

            // Cleared before the call, so a later Start takes the NextLoad path unless a branch
            // sets the flag again.
            _updateFlag = false;

            CallTutorialApi();

        } else {
            NextLoad();

        }

    }

    private void Update() {

        if (_isMovie) {

            // Polled every frame; the guard below keeps the music coroutine from starting again on
            // each frame that reports Playing.
            if (_OpeningMovieView.GetComponent<CriManaMovieControllerForUI>().player.status == CriMana.Player.Status.Playing) {
                if (_isMovieSound == false) {
                    _isMovieSound = true;
                    /// 音声データの読み込み完了まで少し待つ
                    StartCoroutine(SingletonMonoBehaviourFast<CriSoundManager>.Instance.BGMRegistToPlay(Definition.CueName_CS_BGM_PV, 9001));
                }
            }

            if (_OpeningMovieView.GetComponent<CriManaMovieControllerForUI>().player.status == CriMana.Player.Status.PlayEnd) {

                // Cleared first so that later frames do not send the tutorial step again.
                _isMovie = false;
                SingletonMonoBehaviourFast<CriSoundManager>.Instance.Stop((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, false, Definition.CueName_CS_BGM_PV);
                CallTutorialApi();
            }

        }

    }

    /// <summary>
    /// 引き継ぎがあるので実装
    /// </summary>
    public void NextLoad() {

        // Both 2 and 3 lead to the movie offer. The stored id becomes 3 before the popup, so the
        // later tutorial update posts 3.
        if (ApiCommonDto.deviceInfo.tutorial_id == 2 || ApiCommonDto.deviceInfo.tutorial_id == 3) {
            //「エターナルユニバース」(PV)
            ApiCommonDto.deviceInfo.tutorial_id = 3;
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("チュートリアル", "オープニングムービーを\n再生しますか？", OnStartMovie, OnMovieSkip, true, "OK", "Skip");

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 4) {
            //ストーリーへ遷移
            _updateFlag = true;
            ApiCommonDto._storyId = ApiCommonDto.deviceInfo.play_id;
            ApiCommonDto._storyToSceneName = Definition.SCENE_NAME_OPENING;
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_STORY;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 5) {
            _updateFlag = true;
            Debug.Log("バトルへ遷移");
            ApiCommonDto._questId = ApiCommonDto.deviceInfo.play_id;
            ApiCommonDto._deckId = "1"; //チュートリアルなので1固定
            ApiCommonDto._friendUserId = "0"; //フレンドなし
            ApiCommonDto._friendUnitId = "0"; //フレンドなし
            ApiCommonDto._ticketFlag = "0"; //チケット使わない
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_BATTLE;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 6) {
            //ストーリーへ遷移
            _updateFlag = true;
            ApiCommonDto._storyId = ApiCommonDto.deviceInfo.play_id;
            ApiCommonDto._storyToSceneName = Definition.SCENE_NAME_OPENING;
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_STORY;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 7) {
            //バトルへ遷移
            _updateFlag = true;
            ApiCommonDto._questId = ApiCommonDto.deviceInfo.play_id;
            ApiCommonDto._deckId = "1"; //チュートリアルなので1固定
            ApiCommonDto._friendUserId = "0"; //フレンドなし
            ApiCommonDto._friendUnitId = "0"; //フレンドなし
            ApiCommonDto._ticketFlag = "0"; //チケット使わない
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_BATTLE;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 8) {
            //バトル用のサウンドを解放してストーリーへ遷移
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet(Definition.CueName_CS_BGM_Base);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_Battle);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_BattleNormal);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_BattleBoss);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_BattleEvent);
            _updateFlag = true;
            ApiCommonDto._storyId = ApiCommonDto.deviceInfo.play_id;
            ApiCommonDto._storyToSceneName = Definition.SCENE_NAME_OPENING;
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_STORY;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 9) {
            //バトル用のサウンドを解放してガチャへ遷移
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet(Definition.CueName_CS_BGM_Base);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet(Definition.CueName_CS_SE_Other);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_Battle);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_BattleNormal);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_BattleBoss);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_BattleEvent);
            _updateFlag = true;
            // The gacha move waits half a second. AddTo(this) disposes the timer if this
            // component's GameObject is destroyed first, so no scene change fires after that.
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ => {
                NextSceneManager._nextSceneName = "SCENE_GACHA";
                SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
            }).AddTo(this);

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 10) {
            //ストーリーへ遷移
            _updateFlag = true;
            ApiCommonDto._storyId = ApiCommonDto.deviceInfo.play_id;
            ApiCommonDto._storyToSceneName = Definition.SCENE_NAME_OPENING;
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_STORY;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else if (ApiCommonDto.deviceInfo.tutorial_id == 99) {

            //クエストリストへ遷移
            ApiCommonDto.questViewTypeId = 1;
            // This branch leaves _updateFlag unset, so a return to this scene runs NextLoad again.
            NextSceneManager._nextSceneName = Definition.SCENE_NAME_QUEST;
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();

        } else {
            // 何もなければ終了
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("チュートリアル", "情報の取得に失敗しました", TutorialError);
        }
    }

    /// <summary>
    /// チュートリアル完了メッセージ
    /// </summary>
    public void TutorialMasseage()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        // Posts the current tutorial_id like CallTutorialApi does, but leaves the PV cue sheet
        // registered.
        SingletonMonoBehaviourFast<OpeningSceneManager>.Instance.GetComponent<UserTutorialUpdateApi>().PostData(ApiCommonDto.deviceInfo.tutorial_id.ToString(), string.Empty);
    }

    /// <summary>
    /// チュートリアルAPIでエラーが出た場合
    /// </summary>
    public void TutorialError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        // Used as the popup callback for an unknown tutorial_id; it sends the player to the start
        // scene.
        SceneLoadManager.NextSceneRedirect(Definition.SCENE_NAM_START, string.Empty);
    }

    /// <summary>
    /// PV再生ボタン
    /// </summary>
    public void OnStartMovie()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        // Builds the local movie path. If that file is missing, the else branch shows a popup that
        // skips ahead.
        string path = HttpManager.CreateContentsPath(0, 70, "pv", ".usm",SceneManager.GetActiveScene().name, string.Empty);

        if (File.Exists(path)) {
            // Registers the PV cue sheet that Update plays from and that CallTutorialApi later
            // removes.
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet(Definition.CueName_CS_BGM_PV);
            _OpeningMovieView.GetComponent<CriManaMovieControllerForUI>().moviePath = path;
            _OpeningMovieView.SetActive(true);
            // Setting the flag last is what starts the polling in Update.
            _isMovie = true;

        } else {
            //フォルダが無ければ飛ばす
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("チュートリアル", "ムービーの取得に失敗しました\n次へスキップします", OnMovieSkip);
        }

    }

    /// <summary>
    /// PVスキップ確認
    /// </summary>
    public void OnMovieSkipConfirm()
    {
        
        if (_isMovie) {
            // Pauses both the picture and the map-sheet sound while the question is open. Cancel
            // resumes both; skip stops them.
            _OpeningMovieView.GetComponent<CriManaMovieControllerForUI>().player.Pause(true);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.Pause((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, true, String.Empty);
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("チュートリアル", "オープニングをムービーを\nスキップしますか？", OnMovieSkip, OnMovieSkipCancel, true);
        }

    }

    /// <summary>
    /// オープニングムービー再生キャンセル
    /// </summary>
    public void OnMovieSkipCancel()
    {
        _OpeningMovieView.GetComponent<CriManaMovieControllerForUI>().player.Pause(false);
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.Pause((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, false, String.Empty);
    }

    /// <summary>
    /// オープニングムービーをスキップ
    /// </summary>
    public void OnMovieSkip()
    {
        if (_isMovie) {
            // Clearing the flag first ends the polling in Update, so only this method goes on to
            // send the tutorial step.
            _isMovie = false;
            //あとで戻せるように停止。
            _OpeningMovieView.GetComponent<CriManaMovieControllerForUI>().player.Stop();
            // Lifts the pause set by OnMovieSkipConfirm before the PV music is stopped.
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.Pause((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, false, String.Empty);
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.Stop((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_map, false, Definition.CueName_CS_BGM_PV);
        }
        // Also reached from the Skip choice of the first popup, when no movie is running; then
        // only the sound and the API call happen.
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        CallTutorialApi();
    }

    /// <summary>
    /// チュートリアルAPIを叩いて次の処理へ進む
    /// </summary>
    public void CallTutorialApi() {

        // Every path that reaches here has finished with the movie, so the PV cue sheet is
        // removed.
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet(Definition.CueName_CS_BGM_PV);

        // Sends the current tutorial_id as a string, with an empty second value.
        SingletonMonoBehaviourFast<OpeningSceneManager>.Instance.GetComponent<UserTutorialUpdateApi>().PostData(
             ApiCommonDto.deviceInfo.tutorial_id.ToString(),
            string.Empty
        );

    }

}
