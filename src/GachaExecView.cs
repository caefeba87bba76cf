/*
 * Shows the cost confirmation for the gacha selected in ApiCommonDto and sends the draw request.
 * Init resets the view and finds the gacha_list entry whose gacha_id matches
 * ApiCommonDto._gachaId. When an entry is found, it fills in the currency icon, the owned and
 * required counts and the attention text. Owned minus cost decides between the confirm button and
 * the shortage view, and in the shortage view only money types 1 and 2 offer the shop button.
 * OnClickOk posts the request using the _GachaInfo stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Entity;
using Manager;

public class GachaExecView : SingletonMonoBehaviourFast<GachaExecView>
{
    [SerializeField]
    private GameObject _ItemImage;          // アイテム画像

    [SerializeField]
    private GameObject _AttentionText;      // 注意

    [SerializeField]
    private GameObject _ItemCountText;      // アイテム所持数

    [SerializeField]
    private GameObject _UseCountText;       // アイテム消費数

    [SerializeField]
    private GameObject _RightShopButton;    // ショップ遷移ボタン

    [SerializeField]
    private GameObject _RightOkButton;      // 決定ボタン

    /// <summary>
    /// Set to null by ResetView and stays null when no list entry matches, which leaves both
    /// buttons hidden.
    /// </summary>
    private UserGachaDto.GachaInfo _GachaInfo;      // 選択中のガチャ情報

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // 初期化
        ResetView();

        // ガチャ情報を取得
        foreach (UserGachaDto.GachaInfo info in ApiCommonDto.userGachaInfo.gacha_list)
        {
            // The first matching entry wins.
            if (ApiCommonDto._gachaId == info.gacha_id)
            {
                _GachaInfo = info;
                break;
            }
        }

        if (_GachaInfo != null)
        {
            SetAttentionView();
        }
    }

    /// <summary>
    /// 決定ボタンを押した時処理
    /// </summary>
    public void OnClickOk()
    {
        // When ClickManager reports false, this returns with no sound and no request.
        if (!ClickManager.Instance.isClickEvent())
        {
            return;
        }

        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // Posts the selected gacha_id together with 0, an empty string and null.
        GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(_GachaInfo.gacha_id, 0, string.Empty, null);
    }

    /// <summary>
    /// ショップボタン遷移
    /// </summary>
    public void OnClickToShop()
    {
        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        GlobalMenu.Instance.OnShop();
    }

    /// <summary>
    /// クローズ処理
    /// </summary>
    public void OnClickClose()
    {
        // サウンド再生
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// ガチャ情報から注意書きを表示する
    /// </summary>
    private void SetAttentionView()
    {
        // アイテムの基礎表示
        if (int.Parse(_GachaInfo.money_type_id) == 4)
        {
            // 通貨
            _ItemImage.GetComponent<CommonIconView>().SetItemIcon("4020001", "4", true);
        }
        else if (int.Parse(_GachaInfo.money_type_id) == 1 || int.Parse(_GachaInfo.money_type_id) == 2)
        {
            // CORE
            _ItemImage.GetComponent<CommonIconView>().SetItemIcon("4010001", "4", true);
        }
        else
        {
            // その他
            _ItemImage.GetComponent<CommonIconView>().SetItemIcon(_GachaInfo.money_type_id, _GachaInfo.money_rarity, true);
        }

        // item_count is shown exactly as received, even when it is empty.
        _ItemCountText.GetComponent<Text>().text = "所持数：" + _GachaInfo.item_count;

        int total = 0;
        // If either value is empty, total stays 0 and the draw counts as affordable. Example:
        // item_count 30 and money 50 give -20, which leads to the shortage view; 50 and 50 give 0,
        // which is allowed. int.Parse throws on non-numeric text.
        if (!string.IsNullOrEmpty(_GachaInfo.item_count) && !string.IsNullOrEmpty(_GachaInfo.money))
        {
            total = int.Parse(_GachaInfo.item_count) - int.Parse(_GachaInfo.money);
        }

        // 消費可能か
        if (total < 0)
        {
            // 個数足りない
            ShowShortView();
        }
        else
        {
            // アイテムの消費数を表示
            _UseCountText.GetComponent<Text>().text = "必要数：" + _GachaInfo.money;

            // 表示処理
            switch (int.Parse(_GachaInfo.money_type_id))
            {
                // Types 1, 2 and 4 use fixed labels and every other type uses item_name; the
                // second line shows owned -> remaining, for example "50 -> 0".
                case 1:
                    // CORE
                    _AttentionText.GetComponent<Text>().text = string.Format("{0}でガチャを引きます。\n{1} {2} -> {3}", "CORE", "CORE", _GachaInfo.item_count, total);
                    break;

                case 2:
                    // 有償CORE
                    _AttentionText.GetComponent<Text>().text = string.Format("{0}でガチャを引きます。\n{1} {2} -> {3}", "有償 CORE", "有償 CORE", _GachaInfo.item_count, total);
                    break;

                case 4:
                    // 通貨
                    _AttentionText.GetComponent<Text>().text = string.Format("{0}でガチャを引きます。\n{1} {2} -> {3}", "通貨", "通貨", _GachaInfo.item_count, total);
                    break;

                default:
                    // その他
                    _AttentionText.GetComponent<Text>().text = string.Format("{0}でガチャを引きます。\n{1} {2} -> {3}", _GachaInfo.item_name, _GachaInfo.item_name, _GachaInfo.item_count, total);
                    break;
            }
             
            // Only an affordable draw shows the confirm button.
            _RightOkButton.SetActive(true);
            _RightShopButton.SetActive(false);
        }
    }

    /// <summary>
    /// 個数が足りない場合の表示
    /// </summary>
    private void ShowShortView()
    {
        // 消費数を赤字で
        _UseCountText.GetComponent<Text>().text = "<color=red>必要数：" + _GachaInfo.money + "</color>";

        // Uses the same per-type labels as SetAttentionView.
        switch (int.Parse(_GachaInfo.money_type_id))
        {
            case 1:
                // CORE
                _AttentionText.GetComponent<Text>().text = string.Format("{0}が不足しています。", "CORE");
                break;

            case 2:
                // 有償CORE
                _AttentionText.GetComponent<Text>().text = string.Format("{0}が不足しています。", "有償 CORE");
                break;

            case 4:
                // 通貨
                _AttentionText.GetComponent<Text>().text = string.Format("{0}が不足しています。", "通貨");
                break;

            default:
                // その他
                _AttentionText.GetComponent<Text>().text = string.Format("{0}が不足しています。", _GachaInfo.item_name);
                break;
        }

        // The shop is offered only for types 1 and 2; other shortages show neither button, so the
        // only way out is closing the view.
        if (int.Parse(_GachaInfo.money_type_id) == 1 || int.Parse(_GachaInfo.money_type_id) == 2)
        {
            _RightOkButton.SetActive(false);
            _RightShopButton.SetActive(true);
        }
        else
        {
            _RightOkButton.SetActive(false);
            _RightShopButton.SetActive(false);
        }
    }

    /// <summary>
    /// すべてを初期化
    /// </summary>
    private void ResetView()
    {
        // Cleared so that a lookup in Init that finds nothing does not leave a previous gacha
        // selected.
        _GachaInfo = null;

        _AttentionText.GetComponent<Text>().text = string.Empty;
        _ItemCountText.GetComponent<Text>().text = string.Empty;
        _UseCountText.GetComponent<Text>().text = string.Empty;
        _RightOkButton.SetActive(false);
        _RightShopButton.SetActive(false);
    }

    private void SetImage(GameObject itemObject, string itemId)
    {
        _ItemImage.GetComponent<CommonIconView>().SetItemIcon(
            _GachaInfo.money_type_id,
             _GachaInfo.money_rarity,
             true);
    }
}
