/*
 * Builds the persistent objects the game needs, once per run. It replaces any existing CRIWARE
 * object with new CRI library, error-handler and CRIWARE instances, passes the CRIWARE object to a
 * new CriSoundManager, then creates the HTTP, click, camera and loading-canvas objects and sets
 * the frame rates. In the start scene it also adds an extra object chosen by the sub-platform id.
 */
using CRIWARE;
using Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameObjectManager : SingletonMonoBehaviourFast<GameObjectManager>
{
    /// <summary>
    /// Static flag, so later calls from any instance return without creating a second set of
    /// objects.
    /// </summary>
    public static bool isCreate = false;

    public void CreateGameObject()
    {
        if (!isCreate)
        {
            isCreate = true;
            StartSceneManager.firstScene = true;

            //既存のCRIWAREオブジェクトを削除
            var criwareGameObject = GameObject.Find("CRIWARE");
            Destroy(criwareGameObject);

            //ライブラリは必ず最初に生成する
            var loadResource = (GameObject)Instantiate(Resources.Load("Prefab/CriWare/CriWareLibraryInitializer"));
            var errResource = (GameObject)Instantiate(Resources.Load("Prefab/CriWare/CriWareErrorHandler"));
            var criresource = (GameObject)Instantiate(Resources.Load("Prefab/CriWare/CRIWARE"));
            //ACFファイルを明示的に指定する
            var criFileName = "MelsaNex.acf";
            // The ACF file name is set before activation, so the CRIWARE object loads that file.
            criresource.GetComponent<CriAtom>().acfFile = criFileName;

            loadResource.SetActive(true);
            errResource.SetActive(true);
            criresource.SetActive(true);

            var soundManagerResource = (GameObject)Instantiate(Resources.Load("Prefab/CriWare/CriSoundManager"));
            // SetCriWare runs right after the CRIWARE object is active, so the sound sources and
            // cue sheets exist before any scene plays sound.
            soundManagerResource.GetComponent<CriSoundManager>().SetCriWare(criresource);

            var httpManager = (GameObject)Instantiate(Resources.Load("Prefab/Common/HttpManager"));

            var clickManager = (GameObject)Instantiate(Resources.Load("Prefab/Common/ClickManager"));

            var commonCamera = (GameObject)Instantiate(Resources.Load("Prefab/Common/CommonCamera"));
            commonCamera.transform.localPosition = new Vector3(0f, 0f, -50f);

            var CanvasLoading = (GameObject)Instantiate(Resources.Load("Prefab/Common/CanvasLoading"));
            CanvasLoading.GetComponent<RectTransform>().position = new Vector3(0f, 0f, 50f);
            // The loading canvas renders through the common camera at z -50, in front of the
            // canvas placed at z 50.
            CanvasLoading.GetComponent<Canvas>().worldCamera = commonCamera.GetComponent<Camera>();

            SPFX.SPFXSystem.Initialize();
            // Rendering is capped at 30 frames per second, while the effect system updates at 60.
            Application.targetFrameRate = 30;
            SPFX.SPFXSystem.UpdateFrameRate = 60;

            if (SceneManager.GetActiveScene().name == "SCENE_START")
            {
                if (Manager.EnvironmentManager.SubPlatformId() == (int)Constants.SubPlatformType.TORVATRA1)
                {
                    var fanza_drawer = (GameObject)Instantiate(Resources.Load("Prefab/Common/NavigationDrawer"));
                    DontDestroyOnLoad(fanza_drawer);
                    fanza_drawer.name = "NavigationDrawer";
                    // クリック判定すり抜け防止
                    fanza_drawer.GetComponent<Canvas>().worldCamera = commonCamera.GetComponent<Camera>();
                    // The drawer object is passed to HttpManager, which must already exist at this
                    // point.
                    HttpManager.Instance._TorvatraNavi = fanza_drawer;
                }
                else if (Manager.EnvironmentManager.SubPlatformId() == (int)Constants.SubPlatformType.APP_STORE)
                {
                    var iosIAPManager = (GameObject)Instantiate(Resources.Load("Prefab/Common/UnityIapHelper"));
                    DontDestroyOnLoad(iosIAPManager);
                }
            }
        }
    }
}
