/*
 * Shows the purchase confirmation for one shop entry: Init clears every label, icon and button,
 * stores the entry, then SetView fills in the item bought and the item paid with. SetView compares
 * the owned count with the price and switches on either the usable OK/Cancel pair or the disabled
 * pair, never both. OnClickOk sends the purchase for the stored shop id, OnClickCancel hides the
 * view, and OnClickToCoreView switches the shop to the core group.
 */
using Entity;
using Entity;
using Manager;
using Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI;
using UnityEngine.UI;
using UnityEngine.UI;
using UnityEngine.UI;
using UnityEngine.UI;
using UnityEngine.UI;

/// <summary>
/// ショップ購入確認画面View
/// </summary>
public class ShopExecView : SingletonMonoBehaviourFast<ShopExecView>
{
    /// <summary>
    /// 購入アイテムのアイコン画像
    /// </summary>
    [SerializeField]
    private GameObject _ItemImage;

    /// <summary>
    /// 購入アイテムの名前
    /// </summary>
    [SerializeField]
    private Text _ItemName;

    /// <summary>
    /// 購入アイテムの説明
    /// </summary>
    [SerializeField]
    private Text _ItemDescription;

    /// <summary>
    /// 購入用アイテムのアイコン画像
    /// </summary>
    [SerializeField]
    private GameObject _BuyItemImage;

    /// <summary>
    /// 購入用アイテムの名前
    /// </summary>
    [SerializeField]
    private Text _BuyItemName;

    /// <summary>
    /// 購入用アイテムの説明
    /// </summary>
    [SerializeField]
    private Text _BuyItemDescription;

    /// <summary>
    /// 購入必要数
    /// </summary>
    [SerializeField]
    private Text _BuyItemRequiredCount;

    /// <summary>
    /// 購入OKボタン
    /// </summary>
    [SerializeField]
    private GameObject _ButtonOk;

    /// <summary>
    /// 購入キャンセルボタン
    /// </summary>
    [SerializeField]
    private GameObject _ButtonCancel;

    /// <summary>
    /// 購入OKボタン(不可能状態)
    /// </summary>
    [SerializeField]
    private GameObject _ButtonDisableOk;

    /// <summary>
    /// 購入キャンセルボタン(不可能状態)
    /// </summary>
    [SerializeField]
    private GameObject _ButtonDisableCancel;

    /// <summary>
    /// コア作成画面遷移ボタン
    /// </summary>
    [SerializeField]
    private GameObject _ButtonCore;

    /// <summary>
    /// Owned / required count; for example, item_count "5" and price "5" give "5 / 5".
    /// </summary>
    private const string _RequiredCountStringFormat = "{0} / {1}";
    /// <summary>
    /// Used when the owned count is short: two leading spaces, then the owned number wrapped in a
    /// red rich-text tag.
    /// </summary>
    private const string _ShortRequiredCountStringFormat = "  <color=red>{0}</color> / {1}";

    /// <summary>
    /// 表示情報
    /// </summary>
    private UserShopDto.ShopInfo _ShopInfo;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="shopInfo">ショップ情報</param>
    public void Init(UserShopDto.ShopInfo shopInfo)
    {
        //表示情報リセット
        Reset();

        _ShopInfo = shopInfo;

        SetView();
    }

    /// <summary>
    /// 表示リセット
    /// </summary>
    public void Reset()
    {
        // Hides both icons, empties every text and turns off all buttons, so SetView only has to
        // switch on what fits the new entry.
        _ItemImage.SetActive(false);
        _BuyItemImage.SetActive(false);
        _ItemName.text = string.Empty;
        _ItemDescription.text = string.Empty;
        _BuyItemName.text = string.Empty;
        _BuyItemDescription.text = string.Empty;
        _BuyItemRequiredCount.text = string.Empty;
        _ButtonOk.SetActive(false);
        _ButtonCancel.SetActive(false);
        _ButtonDisableOk.SetActive(false);
        _ButtonDisableCancel.SetActive(false);
        _ButtonCore.SetActive(false);
    }

    public void OnClickToCoreView()
    {
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.CueNamesType.CS_SE_SYSTEM, "CS-SE-System", (int)CriSoundManager.CueNamesType.CueNamesTypeCSServerConnect);

        // The Core group id is written to the shared static before OnShop runs.
        ApiCommonDto._shopGroupId = ((int)UserShopDto.ShopGroupType.Core).ToString();
        GlobalMenu.Instance.OnShop();
    }

    public void OnClickOk()
    {
        if(!ClickManager.Instance.isClickEvent())
        {
            return;
        }
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.CueNamesType.CS_SE_SYSTEM, "CS-SE-System", (int)CriSoundManager.CueNamesType.CueNamesTypeCSServerConnect);

        // Sends the buy request for the stored shop id through the UserShopBuyApi on the
        // GachaSceneManager object; the view itself stays open here.
        GachaSceneManager.Instance.GetComponent<UserShopBuyApi>().PostData(_ShopInfo.shop_id, 0, string.Empty, null);
    }

    public void OnClickCancel()
    {
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.CueNamesType.CS_SE_SYSTEM, "CS-SE-System", (int)CriSoundManager.CueNamesType.CueNamesTypeCSServerConnect);
        // Cancel skips the ClickManager check and leaves _ShopInfo in place until the next Init.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 画面表示更新
    /// </summary>
    private void SetView()
    {
        _ItemName.text = _ShopInfo.item_name;
        _ItemDescription.text = _ShopInfo.description;

        string filePath = string.Empty;
        // Weapon images pass image_id and "_s" as the two extra path arguments; every other file
        // type passes empty strings.
        if (_ShopInfo.file_type_id == (int)FileType.Weapon)
        {
            filePath = HttpManager.CreateContentsPath(0, _ShopInfo.file_type_id, _ShopInfo.image_id, ".png", _ShopInfo.image_id, "_s");
        }
        else
        {
            filePath = HttpManager.CreateContentsPath(0, _ShopInfo.file_type_id, _ShopInfo.image_id, ".png", string.Empty, string.Empty);
        }
        HttpTextureManager httpTextureManager = new HttpTextureManager(this);
        // Transform.Find returns null for a missing child, so the icon object must have both
        // "Icon" and "Frame" children.
        httpTextureManager.LoadTexture((int)FileLoadType.LOCAL, filePath, _ItemImage.transform.Find("Icon").gameObject, true, null);
        // The frame sprite is picked by rarity from the common atlas; for example, rarity 3 gives
        // "frame_3".
        _ItemImage.transform.Find("Frame").GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "frame_" + _ShopInfo.rarity);
        _ItemImage.transform.Find("Frame").gameObject.SetActive(true);
        _ItemImage.SetActive(true);

        _BuyItemName.text = _ShopInfo.buy_type_name;
        _BuyItemDescription.text = _ShopInfo.item_description;

        // Only Item and Weapon payment types get an icon; any other type leaves it hidden from
        // Reset.
        if (_ShopInfo.buy_file_type_id == (int)FileType.Item)
        {
            _BuyItemImage.GetComponent<CommonIconView>().SetItemIcon(_ShopInfo.buy_type_id, _ShopInfo.buy_type_rarity, true);
            _BuyItemImage.SetActive(true);
        }
        else if (_ShopInfo.buy_file_type_id == (int)FileType.Weapon)
        {
            _BuyItemImage.GetComponent<CommonIconView>().SetWeaponIcon(_ShopInfo.buy_type_id, _ShopInfo.buy_type_rarity, null, null, true);
            _BuyItemImage.SetActive(true);
        }

        // int.Parse throws FormatException on non-numeric text. Equal counts are enough:
        // item_count "5" and price "5" give "5 / 5" with OK/Cancel, while item_count "3" and price
        // "5" give the red format and the disabled pair.
        if (int.Parse(_ShopInfo.item_count) >= int.Parse(_ShopInfo.price))
        {
            _BuyItemRequiredCount.text = string.Format(_RequiredCountStringFormat, _ShopInfo.item_count, _ShopInfo.price);
            _ButtonOk.SetActive(true);
            _ButtonCancel.SetActive(true);

        }
        else
        {
            _BuyItemRequiredCount.text = string.Format(_ShortRequiredCountStringFormat, _ShopInfo.item_count, _ShopInfo.price);
            _ButtonDisableOk.SetActive(true);
            _ButtonDisableCancel.SetActive(true);
        }
    }
}
