/*
 * Shows one stamina (AP) recovery item in a shortage dialog and lets the player choose how many to
 * use. Init stores the item and user data, takes the current stamina from the CommonHeader
 * singleton, clears the view through Reset and picks a starting count. UpdateView then recomputes
 * the preview and the button overlays after every count change. OnClickUse sends the chosen item
 * id and count to the recovery API on the quest scene manager.
 */
using Entity;
using Entity.Common;
using Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestApShortItem : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _ItemImage;
    [SerializeField]
    private Text _ItemNum;
    [SerializeField]
    private Text _ApCountText;
    [SerializeField]
    private Text _ItemUseCountText;
    [SerializeField]
    private GameObject _ButtonReduceNotActive;
    [SerializeField]
    private GameObject _ButtonIncreaseNotActive;
    [SerializeField]
    private GameObject _ButtonUseNotActive;

    private ItemEntity.ItemInfo _ItemInfo;
    private UserInfoEntity.UserInfo _UserInfo;
    // 使用する予定のアイテム数
    private int _ItemUseCount;
    // 現在のスタミナ
    private int _CurrentStamina;
    // AP最大値
    private const int MaxStaminaRecoveryValue = 999;
    // Apのアイテムが持つ回復値
    private Dictionary<string, int> _ApRecoverDic;
    #endregion

    #region FUNCTION
    public QuestApShortItem()
    {
        // UpdateView does not use these values as amounts: it treats 10 as a flat 10 AP, 50 as
        // half of stamina_max and 100 as the full stamina_max. Any other value leaves the recovery
        // at 0. Entries are keyed by item id and built in the constructor, so they exist before
        // Init runs.
        _ApRecoverDic = new Dictionary<string, int>
        {
            // APRecoverFull
            { "4030001", 100},
            // ApRecoverSmall
            { "4030002", 10},
            // ApRecoverHalf
            { "4030003", 50},
        };

    }
    public void Init(ItemEntity.ItemInfo itemInfo, UserInfoEntity.UserInfo userInfo)
    {
        _ItemInfo = itemInfo;
        _UserInfo = userInfo;
        // The preview starts from the header's stamina value, not from userInfo.stamina.
        _CurrentStamina = SingletonMonoBehaviourFast<CommonHeader>.Instance._stamina;

        // Reset runs before the starting count is chosen, so the use-button overlay is shown again
        // only when the player owns none.
        Reset();

        // With none owned the count is 0, and UpdateView then blocks both + (0 >= 0) and − (0 <=
        // 1).
        if (int.Parse(_ItemInfo.item_count) <= 0)
        {
            // 所持数が0のとき
            _ItemUseCount = 0;
            _ButtonUseNotActive.SetActive(true);
        }
        else
        {
            // 所持数が1以上のとき
            _ItemUseCount = 1;
        }

        UpdateView();

        SetImage(_ItemInfo.item_id, _ItemImage);

        _ItemNum.text = "x" + _ItemInfo.item_count;

    }

    public void OnClickIncrease()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // These handlers change the count without bounds checks of their own. The limits are kept
        // by UpdateView showing the NotActive objects at either end.
        _ItemUseCount++;
        UpdateView();
    }

    public void OnClickReduce()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        _ItemUseCount--;
        UpdateView();
    }

    public void OnClickUse()
    {
        // Returns early when the click manager rejects the event, so no sound plays and no request
        // is sent.
        if (!ClickManager.Instance.isClickEvent()) return;

        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
        // スタミナ回復API
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance.GetComponent<UserStaminaRecoveryApi>().PostData(_ItemInfo.item_id, _ItemUseCount.ToString());
    }

    public void Reset()
    {
        // The image stays fully transparent until a loaded texture replaces it. All labels are
        // cleared and all three overlays are hidden.
        _ItemImage.GetComponent<RawImage>().texture = null;
        _ItemImage.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
        _ItemNum.text = string.Empty;
        _ApCountText.text = string.Empty;
        _ItemUseCountText.text = string.Empty;
        _ButtonReduceNotActive.SetActive(false);
        _ButtonIncreaseNotActive.SetActive(false);
        _ButtonUseNotActive.SetActive(false);
    }

    private void UpdateView()
    {
        int stamina = int.Parse(_UserInfo.stamina);
        int stamina_max = int.Parse(_UserInfo.stamina_max);
        // 各回復アイテムのAP回復値を取得
        int apRecoverValue = 0;
        // Only the entry whose key equals the item id sets apRecoverValue. An unknown id leaves it
        // 0, so the preview shows no change.
        foreach (KeyValuePair<string, int> recoverItem in _ApRecoverDic)
        {
            if (recoverItem.Key == _ItemInfo.item_id)
            {
                switch (recoverItem.Value)
                {
                    case 10:
                        apRecoverValue = 10;
                        break;
                    case 50:
                        // Half recovery rounds down, e.g. stamina_max 125 gives 62.
                        apRecoverValue = Mathf.FloorToInt(stamina_max / 2f);
                        break;
                    case 100:
                        apRecoverValue = stamina_max;
                        break;
                    default:
                        break;
                }
            }
        }

        // Example: current 40, stamina_max 120, half item, count 2: 40 + 60 * 2 = 160, clamped to
        // 0..999 and shown as "40 > 160".
        int _AfterStamina = Mathf.Clamp(_CurrentStamina + (apRecoverValue * _ItemUseCount), 0, MaxStaminaRecoveryValue);
        _ApCountText.text = string.Format("{0} > {1}", _CurrentStamina, _AfterStamina.ToString());

        

        // Both overlays are cleared first. Then + is blocked when the count reaches the owned
        // number or one more item would pass 999, and − is blocked at a count of 1 or below.
        _ButtonReduceNotActive.SetActive(false);
        _ButtonIncreaseNotActive.SetActive(false);

        // 「＋」用ボタンの制御
        if (_ItemUseCount >= int.Parse(_ItemInfo.item_count) || _AfterStamina + apRecoverValue > MaxStaminaRecoveryValue)
            _ButtonIncreaseNotActive.SetActive(true);

        // 「−」用ボタンの制御
        if (_ItemUseCount <= 1)
            _ButtonReduceNotActive.SetActive(true);

        _ItemUseCountText.text = _ItemUseCount.ToString();
    }

    /// <summary>
    /// アイコン画像をセットする
    /// </summary>
    private void SetImage(string imageId, GameObject attachObject)
    {
        var url = HttpManager.CreateContentsPath(
            0,
            Const.CONST.FILE_TYPE.ITEM,
            imageId,
            Const.CONST.FILE_EXTENSION.IMAGE,
            string.Empty,
            string.Empty);

        // Loads the icon asynchronously into the given object from the URL built for the item file
        // type.
        new HttpTextureManager(this).LoadTexture(0, url, attachObject, true, null);
    }
    #endregion
}
