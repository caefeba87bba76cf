/*
 * Sets up the one or two gacha purchase buttons from ApiCommonDto.userGachaInfo.gacha_list, with
 * entry 0 driving the left button and entry 1 the right. SetButton first resets every optional
 * object, then fills in a status badge (last/step counts or box remaining), the cost labels by
 * money_type_id, the held-amount display and any greyed-out state. OnClick uses the same list
 * index to pick the entry and stores its gacha_id in ApiCommonDto._gachaId. It then starts a money
 * purchase, posts the exec request directly when the cost is "0", or hands over to
 * GachaSceneManager.ToGachaExec.
 */
using UnityEngine;
using Cri;
using Entity;
using Manager;
using UnityEngine.UI;

/// <summary>
/// ガチャボタン初期化
/// </summary>
public class GachaButtonView : MonoBehaviour
{
    /// <summary>
    /// ボックスガチャステータス
    /// </summary>
    [SerializeField]
    private GameObject _BoxStatus;
    /// <summary>
    /// ボックスガチャ用背景（右）
    /// </summary>
    [SerializeField]
    private GameObject _StatusBgRight;
    /// <summary>
    /// ボックスガチャ用背景（左）
    /// </summary>
    [SerializeField]
    private GameObject _StatusBgLeft;
    /// <summary>
    /// ボックスガチャ　残りアイテム数
    /// </summary>
    [SerializeField]
    private GameObject _CountStatus;

    /// <summary>
    /// ガチャ左側オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _GachaButton1;
    /// <summary>
    /// Text holders for the left button's execution count label and cost label; the right side uses
    /// the matching fields ending in 2.
    /// </summary>
    [SerializeField]
    private GameObject _ExecCount1;
    [SerializeField]
    private GameObject _CostCount1;

    /// <summary>
    /// ガチャ右側オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _GachaButton2;
    [SerializeField]
    private GameObject _ExecCount2;
    [SerializeField]
    private GameObject _CostCount2;

    /// <summary>
    /// ガチャボタン左の所持数表示
    /// </summary>
    [SerializeField]
    private GameObject _ItemGroup1;
    [SerializeField]
    private GameObject _ItemIcon1;
    [SerializeField]
    private GameObject _ItemCount1;

    /// <summary>
    /// ガチャボタン右の所持数表示
    /// </summary>
    [SerializeField]
    private GameObject _ItemGroup2;
    [SerializeField]
    private GameObject _ItemIcon2;
    [SerializeField]
    private GameObject _ItemCount2;

    /// <summary>
    /// ステップチケット用アイコン
    /// </summary>
    [SerializeField]
    private GameObject _FreeGachaIcon;

    /// <summary>
    /// 取得回数を判定してボタンを書き換え
    /// </summary>
    /// <param name="buttonCount">ボタンが表示される数</param>
    /// <param name="isCostItemDifferent">ガチャボタン右に表示されるアイテムが左と異なる場合</param>
    public void SetButton(int buttonCount, bool isCostItemDifferent)
    {
        // Resets both buttons and every status object, because each branch below sets only
        // some of them.
        _GachaButton1.GetComponent<RawImage>().material = null;
        _GachaButton1.GetComponent<Button>().enabled = true;
        if (_GachaButton2 != null)
        {
            _GachaButton2.GetComponent<RawImage>().material = null;
            _GachaButton2.GetComponent<Button>().enabled = true;
        }
        _ItemCount1.GetComponent<Text>().text = string.Empty;
        if (_ItemGroup2 != null)
        {
            _ItemCount2.GetComponent<Text>().text = string.Empty;
        }

        if (_BoxStatus != null)
        {
            _BoxStatus.SetActive(false);
        }

        if (_StatusBgRight != null)
        {
            _StatusBgRight.SetActive(false);
        }

        if (_StatusBgLeft != null)
        {
            _StatusBgLeft.SetActive(false);
        }

        if (_CountStatus != null)
        {
            _CountStatus.GetComponent<Text>().text = string.Empty;
        }

        if (_FreeGachaIcon != null)
        {
            _FreeGachaIcon.SetActive(false);
        }

        //ボタンが表示される数　1つの場合も2つの場合もあるので1番目はこれで行う
        UserGachaDto.GachaInfo list =  ApiCommonDto.userGachaInfo.gacha_list[0];
        if (buttonCount == 1)
        {
            // IndexOf returning 0 means the text starts with "LAST". The badge then shows the
            // remaining count; for example, max "10" and count "7" show "3". Non-numeric counts
            // make int.Parse throw.
            if (list.gacha_count_text.IndexOf("LAST") == 0)
            {
                _StatusBgRight.SetActive(true);
                _StatusBgRight.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", "gacha_btn_last");
                _CountStatus.GetComponent<Text>().text = (int.Parse(list.max_gacha_count) - int.Parse(list.gacha_count)).ToString();
            }
            else if (list.gacha_count_text.IndexOf("STEP") == 0)
            {
                _StatusBgRight.SetActive(true);
                _StatusBgRight.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", "gacha_btn_step");
                _CountStatus.GetComponent<Text>().text = list.gacha_count;
            }
        }
        else if (buttonCount == 2 && list.gachaTypeId == 6) //ボックスガチャ
        {
            _BoxStatus.SetActive(true);
            _StatusBgRight.SetActive(true);
            // The remaining count is zero-padded to the digit length of max_gacha_count. For
            // example, max "150" with count "145" shows "005". Lengths 3 and 4 also show the left
            // background, and longer values leave the count text empty.
            if (list.max_gacha_count.Length == 1)
            {
                _CountStatus.GetComponent<Text>().text = (int.Parse(list.max_gacha_count) - int.Parse(list.gacha_count)).ToString();
            }
            else if (list.max_gacha_count.Length == 2)
            {
                _CountStatus.GetComponent<Text>().text = (int.Parse(list.max_gacha_count) - int.Parse(list.gacha_count)).ToString("D2");
            }
            else if (list.max_gacha_count.Length == 3)
            {
                _StatusBgLeft.SetActive(true);
                _CountStatus.GetComponent<Text>().text = (int.Parse(list.max_gacha_count) - int.Parse(list.gacha_count)).ToString("D3");
            }
            else if (list.max_gacha_count.Length == 4)
            {
                _StatusBgLeft.SetActive(true);
                _CountStatus.GetComponent<Text>().text = (int.Parse(list.max_gacha_count) - int.Parse(list.gacha_count)).ToString("D4");
            }
        }


        // The left side is filled for any buttonCount of 1 or more; with 0, only the reset state
        // above remains.
        if (1 <= buttonCount)
        {
            // The label is exec_count followed directly by "HAC".
            _ExecCount1.GetComponent<Text>().text = list.exec_count + "HAC";
            // Only money type 3 can put buy_type_name before the amount, and only on sub-platforms
            // 2 and 3. Every other case shows the amount first.
            if (int.Parse(list.money_type_id) == 3) //マネー
            {
                if (EnvironmentManager.SubPlatformId() == 3 || EnvironmentManager.SubPlatformId() == 2) // iPhoneだけ
                {
                    _CostCount1.GetComponent<Text>().text = list.buy_type_name + list.money;
                }
                else
                {
                    _CostCount1.GetComponent<Text>().text = list.money + list.buy_type_name;
                }
            }
            else if (int.Parse(list.money_type_id) == 4) // ゴールド
            {
                _CostCount1.GetComponent<Text>().text = list.money + list.buy_type_name;
            }
            else // アイテム
            {
                _CostCount1.GetComponent<Text>().text = list.money + list.buy_type_name;
            }

            // Chooses the held amount shown beside the button. Types 1, 2 and 4 read totals from
            // userGachaListInfo with fixed icon ids, type 3 hides the group, and any other type
            // uses money_type_id itself as the item icon id, with money_rarity.
            if (int.Parse(list.money_type_id) == 1) //少ないお金（無償課金通貨＋有償課金通貨）
            {
                _ItemGroup1.SetActive(true);
                _ItemCount1.GetComponent<Text>().text = ApiCommonDto.userGachaListInfo.user_info.total_money;
                _ItemIcon1.GetComponent<CommonIconView>().SetItemIcon("4010001", "4", true);
            }
            else if (int.Parse(list.money_type_id) == 2) // 有償課金通貨
            {
                _ItemGroup1.SetActive(true);
                _ItemCount1.GetComponent<Text>().text = ApiCommonDto.userGachaListInfo.user_info.charge_money;
                _ItemIcon1.GetComponent<CommonIconView>().SetItemIcon("4010001", "4", true);
            }
            else if (int.Parse(list.money_type_id) == 4) // ゴールド
            {
                _ItemGroup1.SetActive(true);
                _ItemCount1.GetComponent<Text>().text = ApiCommonDto.userGachaListInfo.user_info.gold;
                _ItemIcon1.GetComponent<CommonIconView>().SetItemIcon("4020001", "4", true);
            }
            else if (int.Parse(list.money_type_id) == 3) // マネー
            {
                _ItemGroup1.SetActive(false);
            }
            else // アイテム
            {
                _ItemGroup1.SetActive(true);
                _ItemCount1.GetComponent<Text>().text = list.item_count;
                _ItemIcon1.GetComponent<CommonIconView>().SetItemIcon(list.money_type_id, list.money_rarity, true);
            }

            // A disabled entry is always greyed by material, but its Button is turned off only
            // when disable_msg is empty. With a message, the grey button still takes clicks.
            if (list.disable_flag == "1")
            {
                _GachaButton1.GetComponent<RawImage>().material = Resources.Load("Material/DefultGray") as Material;
                if (list.disable_msg == string.Empty) // エラー文言ありの場合グレーアウト用UIButtonは有効にする（押下するとエラー文言が表示される）
                {
                    _GachaButton1.GetComponent<Button>().enabled = false;
                }
            }
        }

        // The right side mirrors the left-side steps using gacha_list[1].
        if (buttonCount == 2)
        {
            list = ApiCommonDto.userGachaInfo.gacha_list[1];
            _ExecCount2.GetComponent<Text>().text = list.exec_count + "HAC";
            if (int.Parse(list.money_type_id) == 3) //マネー
            {
                if (EnvironmentManager.SubPlatformId() == 3 || EnvironmentManager.SubPlatformId() == 2) // iPhoneだけ
                {
                    _CostCount2.GetComponent<Text>().text = list.buy_type_name + list.money;
                }
                else
                {
                    _CostCount2.GetComponent<Text>().text = list.money + list.buy_type_name;
                }
            }
            else if (int.Parse(list.money_type_id) == 4) // ゴールド
            {
                _CostCount2.GetComponent<Text>().text = list.money + list.buy_type_name;
            }
            else // アイテム
            {
                _CostCount2.GetComponent<Text>().text = list.money + list.buy_type_name;
            }

            // The right held-amount group is updated only when its cost item differs from the
            // left. Otherwise its count text stays empty from the reset, and its active state is
            // left as it was.
            if (isCostItemDifferent)
            {
                if (int.Parse(list.money_type_id) == 1) //少ないお金（無償課金通貨＋有償課金通貨＋プレミアム通貨）
                {
                    _ItemGroup2.SetActive(true);
                    _ItemCount2.GetComponent<Text>().text = ApiCommonDto.userGachaListInfo.user_info.total_money;
                    _ItemIcon2.GetComponent<CommonIconView>().SetItemIcon("4010001", "4", true);
                }
                else if (int.Parse(list.money_type_id) == 2) // 有償課金通貨
                {
                    _ItemGroup2.SetActive(true);
                    _ItemCount2.GetComponent<Text>().text = ApiCommonDto.userGachaListInfo.user_info.charge_money;
                    _ItemIcon2.GetComponent<CommonIconView>().SetItemIcon("4010001", "4", true);
                }
                else if (int.Parse(list.money_type_id) == 4) // ゴールド
                {
                    _ItemGroup2.SetActive(true);
                    _ItemCount2.GetComponent<Text>().text = ApiCommonDto.userGachaListInfo.user_info.gold;
                    _ItemIcon2.GetComponent<CommonIconView>().SetItemIcon("4020001", "4", true);
                }
                else if (int.Parse(list.money_type_id) == 3) // マネー
                {
                    _ItemGroup2.SetActive(false);
                }
                else // アイテム
                {
                    _ItemGroup2.SetActive(true);
                    _ItemCount2.GetComponent<Text>().text = list.item_count;
                    _ItemIcon2.GetComponent<CommonIconView>().SetItemIcon(list.money_type_id, list.money_rarity, true);
                }
            }

            if (list.disable_flag == "1")
            {
                _GachaButton2.GetComponent<RawImage>().material = Resources.Load("Material/DefultGray") as Material;
                if (list.disable_msg == string.Empty) // エラー文言ありの場合グレーアウト用UIButtonは有効にする（押下するとエラー文言が表示される）
                {
                    _GachaButton2.GetComponent<Button>().enabled = false;
                }
            }
            
            // The step ticket icon is shown only when the right-hand entry has this exact
            // gacha_id.
            if (_FreeGachaIcon != null && list.gacha_id == "5000203") // ステップ無償専用ガチャID
            {
                _FreeGachaIcon.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ガチャボタン押下時
    /// </summary>
    /// <param name="key">対象ボタン</param>
    public void OnClick(int key)
    {
        // When a selection is required and no unit is chosen yet, the press opens unit selection
        // instead, with no sound and no exec.
        if (ApiCommonDto.userGachaInfo.selection_flag == "1" &&
            ApiCommonDto.userGachaInfo.selection_unit_id == "0")
        {
            GachaView.Instance.OnSelectUnit();
            return;
        }

        CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);
        // key indexes gacha_list directly, so the buttons are wired with 0 for left and 1 for
        // right.
        var data = ApiCommonDto.userGachaInfo.gacha_list[key];
        ApiCommonDto._gachaId = data.gacha_id;
        //マネーを表示していればアプリ内課金で、それ以外は無料、又はアイテム・ゴールド消費
        if (int.Parse(data.money_type_id) == 3)
        {
            // Money type 3 goes to GachaView's purchase flow; all other types use gold, items or
            // no cost.
            GachaView.Instance.ExecMoneyPurchase();
        }
        else
        {
            // Only the exact string "0" counts as free. That path clears _gachaGroupId and posts
            // the exec request at once; any other value goes to ToGachaExec.
            if (data.money == "0")
            {
                ApiCommonDto._gachaGroupId = string.Empty;
                GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(data.gacha_id, 0, string.Empty, null);
            }
            else
            {
                GachaSceneManager.Instance.ToGachaExec();
            }
        }
    }
}
