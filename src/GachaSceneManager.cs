/*
 * Drives the gacha scene's top-level screens by toggling serialized view objects and calling Init
 * on the matching view singletons. Start creates shared objects and plays music. In tutorial mode
 * it then posts a gacha execution request; otherwise, once the gacha list data is present, it sets
 * up the header and opens the gacha or shop view chosen by ApiCommonDto.gachaViewType.
 * ToGachaExec, StartGachaPerformance, ToGachaResult and ToGachaFirstUnitView each hide the
 * previous screen and show the next. The selected gacha group is kept in
 * ApiCommonDto._gachaGroupId, which other views also read.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;

/// <summary>
/// Gacha scene manager.
/// </summary>
public class GachaSceneManager : SingletonMonoBehaviourFast<GachaSceneManager>
{
    // フロントフィルター
    [SerializeField] private GameObject _FrontFilter;
    // ガチャView
    [SerializeField] private GameObject _GachaView;
    // ガチャ実行View
    [SerializeField] private GameObject _GachaExecView;
    // ガチャ演出View
    [SerializeField] private GameObject _GachaEffectView;
    // ガチャ結果View
    [SerializeField] private GameObject _GachaResultView;
    // 初回排出ユニットView
    [SerializeField] private GameObject _GachaFirstUnitView;
    // ショップView
    [SerializeField] private GameObject _ShopView;
    // ショップ実行View
    [SerializeField] private GameObject _ShopExecView;
    // ガチャ共通Btn（ガチャON）
    [SerializeField] private GameObject _GachaCommonLinkGachaON;
    // ガチャ共通Btn（ショップON）
    [SerializeField] private GameObject _GachaCommonLinkShopON;
    // フッター（ガチャ）
    [SerializeField] private GameObject _FooterGachaObject;
    // フッター（ショップ）
    [SerializeField] private GameObject _FooterShopObject;

    /// <summary>
    /// Lets other views show or hide the front filter; Start hides it only on its successful
    /// list-data path.
    /// </summary>
    public void SetFrontFilterActive(bool isActive)
    {
        _FrontFilter.SetActive(isActive);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // ゲームオブジェクト取得
        SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(1, "CS-BGM-Base", 2001);

        // In tutorial mode the execution API is posted directly and Start returns, so the filter,
        // badge, header and view selection below are all skipped.
        if (ApiCommonDto.tutorialFlag)
        {
            SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto.deviceInfo.play_id, 0, string.Empty, null);
            return;
        }

        // ガチャリスト取得
        if (ApiCommonDto.userGachaListInfo != null)
        {
            _FrontFilter.SetActive(false);
            // バッジ設定
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();
            // 共通ヘッダー設定
            SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userGachaListInfo.user_info);
            // ガチャ種別ON（ガチャ/ショップ）により最初に表示するViewを変える
            switch (ApiCommonDto.gachaViewType)
            {
                // Type 2 opens the shop; 1 and any other value open the gacha view.
                case 1:
                    SwicthGachaView();
                    break;
                case 2:
                    SwicthShopView();
                    break;
                default:
                    SwicthGachaView();
                    break;
            }
        }
        else
        {
            // Without list data, a system popup reports the load failure and is handed
            // ApiCommonDto.DataLoadError; no view is opened and the front filter is left as it is.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n" +
                "通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError);
        }
    }

    /// <summary>
    /// ガチャ共通Viewの切り替え
    /// </summary>
    void SwicthGachaView()
    {
        // Shows the gacha view and its link button and hides the shop counterparts. It then makes
        // sure _gachaGroupId names a group in the current list before building that list.
        _ShopView.SetActive(false);
        _GachaView.SetActive(true);

        _GachaCommonLinkShopON.SetActive(false);
        _GachaCommonLinkGachaON.SetActive(true);

        // An empty id, as set by OnClickToGacha, selects the first group; a null id is not equal
        // to string.Empty and goes through the membership check instead.
        if (ApiCommonDto._gachaGroupId == string.Empty)
        {
            if (ApiCommonDto.userGachaListInfo.gacha_group_list.Count > 0)
            {
                ApiCommonDto._gachaGroupId = ApiCommonDto.userGachaListInfo.gacha_group_list[0].gacha_group_id;
            }
        }
        else
        {
            // Example: with groups A and B and a stored id C, the loop finds no match and the id
            // becomes A; a stored B is kept.
            bool isAvailableGachaGroup = false;
            // 今見てるガチャIDがリストに無ければ、リストの一番上のガチャIDを見せる
            foreach (var gacha_group_info in ApiCommonDto.userGachaListInfo.gacha_group_list)
            {
                if (gacha_group_info.gacha_group_id == ApiCommonDto._gachaGroupId)
                {
                    isAvailableGachaGroup = true;
                    break;
                }
            }

            if (!isAvailableGachaGroup)
            {
                // With an empty group list the stored id is left unchanged, and the check below
                // skips building the list.
                if (ApiCommonDto.userGachaListInfo.gacha_group_list.Count > 0)
                {
                    ApiCommonDto._gachaGroupId = ApiCommonDto.userGachaListInfo.gacha_group_list[0].gacha_group_id;
                }
            }
        }

		if ( ApiCommonDto.userGachaListInfo.gacha_group_list.Count > 0)
		{
            _GachaView.GetComponent<GachaView>().CreateGachaList();
        }
    }

    /// <summary>
    /// ガチャ共通Viewの切り替え
    /// </summary>
    public void SwicthShopView()
    {
        // Mirror of SwicthGachaView; ShopView.Init runs on every switch, including when Start
        // opens the shop first.
        _GachaView.SetActive(false);
        _ShopView.SetActive(true);

        _GachaCommonLinkGachaON.SetActive(false);
        _GachaCommonLinkShopON.SetActive(true);

        SingletonMonoBehaviourFast<ShopView>.Instance.Init();
    }

    /// <summary>
    /// ガチャ演出開始
    /// </summary>
    public void StartGachaPerformance()
    {
        // userGachaExec must be filled before this is called; when it is null, the same load-error
        // popup as in Start is shown and the execution view stays open.
        if (ApiCommonDto.userGachaExec != null)
        {
            _GachaExecView.SetActive(false);
            _GachaEffectView.SetActive(true);

            SingletonMonoBehaviourFast<GachaEffectView>.Instance.Init(ApiCommonDto.userGachaExec.gacha_exec_list);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n" +
                "通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError);
        }
    }

    /// <summary>
    /// ガチャボタンタップ時処理
    /// </summary>
    public void OnClickToGacha()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // Clearing the id makes SwicthGachaView fall back to the first group in the list instead
        // of the one last viewed.
        ApiCommonDto._gachaGroupId = string.Empty;

        SwicthGachaView();
    }
    /// <summary>
    /// ショップボタンタップ時処理
    /// </summary>
    public void OnClickToShopButton()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        SwicthShopView();
    }

    /// <summary>
    /// ガチャ実行画面へ
    /// </summary>
    public void ToGachaExec()
    {
        // Only shows the execution view; the gacha list view underneath is not deactivated.
        _GachaExecView.SetActive(true);
        SingletonMonoBehaviourFast<GachaExecView>.Instance.Init();
    }

    /// <summary>
    /// ガチャ結果画面へ
    /// </summary>
    public void ToGachaResult()
    {
        // Hides both the execution and the effect views, whichever is active, before showing the
        // result view.
        _GachaExecView.SetActive(false);
        _GachaEffectView.SetActive(false);
        _GachaResultView.SetActive(true);
        SingletonMonoBehaviourFast<GachaResultView>.Instance.Init();
    }

    /// <summary>
    /// 初回排出ユニット画面へ
    /// </summary>
    public void ToGachaFirstUnitView()
    {
        // Hides only the result view, so this expects the result screen to be the one showing.
        _GachaResultView.SetActive(false);
        _GachaFirstUnitView.SetActive(true);
        SingletonMonoBehaviourFast<GachaFirstUnitView>.Instance.Init();
    }

    /// <summary>
    /// ショップ実行画面隠す
    /// </summary>
    public void HideShopExecView()
    {
        _ShopExecView.SetActive(false);
    }

    /// <summary>
    /// 戻るButton初期化
    /// </summary>
    private void ResetBackButton()
    {
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(false);
    }

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    /// <param name="popUpObj">表示しているポップアップオブジェクト</param>
    public void PopupClose(GameObject popUpObj)
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // The sound plays first; the passed object is deactivated, not destroyed.
        popUpObj.gameObject.SetActive(false);
    }
}
