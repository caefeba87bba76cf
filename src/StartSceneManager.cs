using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class StartSceneManager : SingletonMonoBehaviourFast<StartSceneManager>
{
    public static bool firstScene = false;

    [SerializeField]
    private GameObject _StartView;

    [SerializeField]
    private GameObject _DataEntryView;

    [SerializeField]
    private GameObject _TorvatraLoginConfirm;

    [SerializeField]
    private GameObject _EnvButton;

    private bool _isInitialize = true;

    public GameObject DataEntryView()
    {
        return _DataEntryView;
    }

    void Start()
    {

        _DataEntryView.SetActive(false);
        _StartView.GetComponent<StartView>().Init();

        if (firstScene)
        {
            if (Manager.EnvironmentManager.SubPlatformId() == 6)
            {
                if (Manager.HttpManager.viewerId != string.Empty)
                {
                    Debug.Log("Start scene setting already");
                    _StartView.GetComponent<StartView>().BackgroundEnable();

                    return;
                }
            }
            else
            {
                Debug.Log("Start scene setting already");
                _StartView.GetComponent<StartView>().BackgroundEnable();

                return;
            }
        }

        // ゲームオブジェクトの生成
        SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

        int loadValue = PlayerPrefs.GetInt("quality_level", QualitySettings.GetQualityLevel());
        QualitySettings.SetQualityLevel(loadValue);

        string installDate = PlayerPrefs.GetString("install_date", string.Empty);
        if (installDate == string.Empty)
        {
            installDate = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            PlayerPrefs.SetString("install_date", installDate);
        }
        UserDeviceApi._installDate = installDate;

        if (Manager.EnvironmentManager.SubPlatformId() == 6)
        {
            // ブラウザ専用処理
            try
            {
                Manager.HttpManager.viewerId = TORVATRA.Unity.SdkPlugin.loginInfo.userId;
                _isInitialize = true;
                Debug.Log("DMM初期化済み - " + Manager.HttpManager.viewerId);

                if (GameObjectManager.isCreate)
                {
                    SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance.GetPersonId();
                    StartCoroutine(ResetApiPerson(true));
                }
            }
            catch
            {
                Debug.Log("DMM初期化");
                _isInitialize = false;
                TORVATRA.Unity.SdkPlugin.Initialize();
            }
        }
        else
        {
            // UnitySDKの起動前に初期設定
            // PushNotification
            Firebase.Messaging.FirebaseMessaging.TokenReceived += SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnTokenReceived;
            Firebase.Messaging.FirebaseMessaging.MessageReceived += SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnMessageReceived;

            string deviceToken = PlayerPrefs.GetString("device_token", string.Empty);
            if (deviceToken != string.Empty && UserDeviceApi._deviceToken == string.Empty)
            {
                UserDeviceApi._deviceToken = deviceToken;
            }

#if !UNITY_EDITOR
            Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
#endif
            Helper.StreamingAssetsHelper.downloadPath = DeviceHelper.GetFilesDir();

            if (GameObjectManager.isCreate)
            {
                _StartView.GetComponent<StartView>().BackgroundEnable();
            }
        }

        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;

        Entity.ApiCommonDto._deckId = PlayerPrefs.GetString("quest_deck_id", "1");

        // BGM停止
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.Stop(1, false, "CS-BGM-Base");
    }

    void Update()
    {
        if (Manager.EnvironmentManager.SubPlatformId() == 6)
        {
            if (Manager.HttpManager.viewerId == string.Empty && !_isInitialize)
            {
                try
                {
                    Manager.HttpManager.viewerId = TORVATRA.Unity.SdkPlugin.loginInfo.userId;
                    Debug.Log("DMM初期化完了 - " + Manager.HttpManager.viewerId);
                    _isInitialize = true;

                    SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance.GetPersonId();
                    StartCoroutine(ResetApiPerson(true));
                }
                catch
                {
                }
            }
        }
    }

    public void NextView()
    {
        if (Entity.ApiCommonDto.deviceInfo.tutorial_id == 1)
        {
            if (Manager.EnvironmentManager.SubPlatformId() == 6)
            {
                if (Manager.HttpManager.userName == string.Empty)
                {
                    SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance.GetPersonId();
                    StartCoroutine(ResetApiPerson(false));
                }
                else
                {
                    Manager.HttpManager.userName = SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance.person.nickname;

                    SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserTutorialUpdateApi>().PostData(((int)TutorialStatus.DATA_ENTRY).ToString(), Manager.HttpManager.userName);
                }
            }
            else
            {
                // 名前入力画面
                NameEntry();
            }
        }
        else
        {
            PlayerPrefs.Save();
            NextSceneManager._nextSceneName = "SCENE_DOWNLOAD";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
    }

    void NameEntry()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        _DataEntryView.SetActive(true);
        SingletonMonoBehaviourFast<StartDataEntryView>.Instance.Init();
    }

    IEnumerator ResetApiPerson(bool nameOnly)
    {
        while (SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance._apiConnection != 2)
        {
            yield return 2 == SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance._apiConnection;
        }

        SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance._apiConnection = 0;
        if (SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance._apiResult == true)
        {
            Manager.HttpManager.userName = SingletonMonoBehaviourFast<Helper.TorvatraApiHelper>.Instance.person.nickname;
            if (nameOnly)
            {
                _StartView.GetComponent<StartView>().BackgroundEnable();
            }
            else
            {
                SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserTutorialUpdateApi>().PostData(((int)TutorialStatus.DATA_ENTRY).ToString(), Manager.HttpManager.userName);
            }
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", StartReset, null, true, "OK", "キャンセル");
        }
    }

    public void StartReset()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        NextSceneManager._nextSceneName = "SCENE_START";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

    public void CallBackWebglUserInfo(string webglUserInfo)
    {
        Debug.Log("CallBackWebglUserInfo");
        Debug.Log(webglUserInfo);

        string wResult_ = AES256Cipher.AES_decrypt(webglUserInfo, "");

        Debug.Log(wResult_);

        Entity.UserDeviceDto.WebGLInfo json_ = JsonUtility.FromJson<Entity.UserDeviceDto.WebGLInfo>(wResult_);

        if (json_.sub_platform_id == null || json_.sub_platform_id == "undefined")
        {
            Application.ExternalCall("ReloadPage");
        }
        else
        {
            Manager.EnvironmentManager.subPlatformId = int.Parse(json_.sub_platform_id);

            if (Manager.EnvironmentManager.subPlatformId == 6)
            {
                // TORVATRAViewerID
                Manager.HttpManager.viewerId = json_.torvatra_user_id;
                // TORVATRANickName
                Manager.HttpManager.userName = json_.nickname;
                // DMMAPP-ID
                Manager.HttpManager.appId = json_.torvatra_app_id;

                if (json_.mobile_flag == "1")
                {
                    Manager.HttpManager._isMobile = true;

                    Application.ExternalCall("ResizeCanvas");
                }
            }
            else if (Manager.EnvironmentManager.subPlatformId == 7)
            {
                // MBGViewerID
                Manager.HttpManager.viewerId = json_.mbg_user_id;
                // MBGAPP-ID
                Manager.HttpManager.appId = json_.mbg_app_id;
                // MBGNickName
                Manager.HttpManager.userName = json_.nickname;
            }
            else if (Manager.EnvironmentManager.subPlatformId == 8)
            {
                // Viewer_ID
                Manager.HttpManager.viewerId = json_.hng_user_id;
                // APP-ID
                Manager.HttpManager.appId = json_.hng_app_id;
                // NickName
                Manager.HttpManager.userName = json_.nickname;
            }
        }
    }

    public void OnTorvatraLogin()
    {
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()) return;

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        PlayerPrefs.SetInt("iOS-Account-Select", 1);
        PlayerPrefs.Save();

        if (Manager.HttpManager._torvatraLogin == true)
        {
            NextSceneManager._nextSceneName = "SCENE_DOWNLOAD";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
        else
        {
            SingletonMonoBehaviourFast<Helper.TorvatraLoginIos>.Instance.OnClickCallLoginDialog();
        }
    }

    public void OnDeviceLogin()
    {
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()) return;

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        PlayerPrefs.SetInt("iOS-Account-Select", 1);
        PlayerPrefs.Save();
        NextSceneManager._nextSceneName = "SCENE_DOWNLOAD";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

    public void OnTorvatraLoginCallBack(bool result, string jsonString = "")
    {
        if (result == true && jsonString != string.Empty)
        {
            Entity.TorvatraEntity.OlgJsonEntity olgJson = JsonUtility.FromJson<Entity.TorvatraEntity.OlgJsonEntity>(jsonString);
            string viewerId = "TORVATRA-" + olgJson.olgid;
            UserDeviceApi._viewerId = "TORVATRA-" + olgJson.olgid;
            PlayerPrefs.SetString("ViewerId", viewerId);

            Entity.TorvatraEntity.OlgSetting setting = Manager.EnvironmentManager.OlgSetting();

            Manager.HttpManager.viewerId = viewerId;
            Manager.HttpManager.appId = setting.appId;
            Manager.HttpManager._torvatraLogin = true;

            SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserDeviceApi>().PostData();
        }
        else
        {
            if (_DataEntryView.activeSelf == true)
            {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "DMMのログインに失敗しました\nご確認の上、再度お試しください", SingletonMonoBehaviourFast<StartDataEntryView>.Instance.TorvatraCallbackError, null, true, "OK", "キャンセル");
            }
            else
            {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "DMMのログインに失敗しました\nご確認の上、再度お試しください", TorvatraCallbackError, null, true, "OK", "キャンセル");
            }
        }
    }

    public void TorvatraCallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        SingletonMonoBehaviourFast<StartView>.Instance.SetEnable(true);
    }

    #region InspectionFunc

    public void OnEnvButton()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        string nowEnv = "<color=red>本番</color>";
        string nextEnv = "<color=yellow>開発</color>";

        if (Manager.EnvironmentManager.googleApiTartget == false)
        {
            nowEnv = "<color=yellow>開発</color>";
            nextEnv = "<color=red>本番</color>";
        }

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", string.Format("現在の環境は「{0}」です\n「{1}」に切り替えを行います", nowEnv, nextEnv), EnvChangeOk, EnvChangeCancel, true, "OK", "キャンセル");
    }

    void EnvChangeOk()
    {
        // 開発モードを切り替えます
        if (Manager.EnvironmentManager.googleApiTartget == false)
        {
            Manager.EnvironmentManager.googleApiTartget = true;
        }
        else
        {
            Manager.EnvironmentManager.googleApiTartget = false;
        }

        Manager.HttpManager._userId = string.Empty;
    }

    void EnvChangeCancel()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
    #endregion
}
