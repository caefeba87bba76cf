/*
 * Each ShopListItem shows one shop entry in the list: Init stores the entry, clears the texts and
 * icons, then SetView draws it. SetView calls UpdateView for the name, the limit text and the
 * overlay, loads the item icon, and formats the price either as real-money text or as a count with
 * the icon of the item paid with. OnClick records the entry's shop and group ids in shared
 * statics, then either starts a money purchase through ShopView or opens the purchase confirmation
 * view with this entry.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class ShopListItem : MonoBehaviour
{
    /// <summary>
    /// アイテム名
    /// </summary>
    [SerializeField]
    private GameObject _ItemName;

    /// <summary>
    /// アイテム画像
    /// </summary>
    [SerializeField]
    private GameObject _ItemImage;

    /// <summary>
    /// アイテム購入制限
    /// </summary>
    [SerializeField]
    private GameObject _ItemLimit;

    /// <summary>
    /// 購入アイテム
    /// </summary>
    [SerializeField]
    private GameObject _BuyItemIcon;

    /// <summary>
    /// アイテム購入必要数
    /// </summary>
    [SerializeField]
    private GameObject _ItemCount;

    /// <summary>
    /// 購入確認画面
    /// </summary>
    [SerializeField]
    private GameObject _ShopExecView;

    /// <summary>
    /// 購入限界の場合にかぶせる画像
    /// </summary>
    [SerializeField]
    private GameObject _Overlay;

    /// <summary>
    /// ショップ情報
    /// </summary>
    public Entity.UserShopDto.ShopInfo _ShopInfo;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="shopInfo">ショップ情報</param>
    public void Init(Entity.UserShopDto.ShopInfo shopInfo)
    {
        _ShopInfo = shopInfo;

        //初期化
        Reset();

        SetView();
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        _ItemName.GetComponent<Text>().text = string.Empty;
        _ItemLimit.GetComponent<Text>().text = string.Empty;
        _ItemCount.GetComponent<Text>().text = string.Empty;
        _ItemImage.SetActive(false);
        _BuyItemIcon.SetActive(false);
    }

    public void OnClick()
    {
        if (!ClickManager.Instance.isClickEvent())
        {
            return;
        }
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.CueNamesType.CS_SE_SYSTEM, "CS-SE-System", (int)CriSoundManager.CueNamesType.CueNamesTypeCSServerConnect);

        // Both ids are written to the shared statics before either branch runs, so they are set
        // for the money purchase and for the confirmation view alike.
        ApiCommonDto._shopId = _ShopInfo.shop_id;
        ApiCommonDto._shopGroupId = _ShopInfo.shop_group_id;
        // buy_type_id is a string, so it is compared with the Money enum value converted to text.
        if (_ShopInfo.buy_type_id == ((int)UserShopDto.BuyType.Money).ToString())
        {
            ShopView.Instance.ExecMoneyPurchase();
        }
        else
        {
            // The serialized object is switched on first, then filled through the ShopExecView
            // singleton.
            _ShopExecView.SetActive(true);
            ShopExecView.Instance.Init(_ShopInfo);
        }
    }

    public void UpdateView(Entity.UserShopDto.ShopInfo shopInfo)
    {
        _ShopInfo = shopInfo;

        // Only the enabled-limit case touches the overlay and the Button; in any other case both
        // keep their current state.
        if (_ShopInfo.limit_flag == (int)CommonDto.ManualLimitFlag.Enable)
        {
            _Overlay.SetActive(true);
            this.gameObject.GetComponent<Button>().enabled = false;
        }
        _ItemName.GetComponent<Text>().text = _ShopInfo.item_name;
        // Purchase info and limit info are joined by a full-width space.
        _ItemLimit.GetComponent<Text>().text = _ShopInfo.buy_info + "　" + _ShopInfo.limit_info;
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    private void SetView()
    {
        UpdateView(_ShopInfo);

        string filePath = string.Empty;
        if (_ShopInfo.file_type_id == (int)FileType.Weapon)
        {
            // Weapon images pass image_id and "_s" as the extra path arguments; other types pass
            // empty strings.
            filePath = HttpManager.CreateContentsPath(0, _ShopInfo.file_type_id, _ShopInfo.image_id, ".png", _ShopInfo.image_id, "_s");
        }
        else
        {
            filePath = HttpManager.CreateContentsPath(0, _ShopInfo.file_type_id, _ShopInfo.image_id, ".png", string.Empty, string.Empty);
        }
        HttpTextureManager httpTextureManager = new HttpTextureManager(this);
        httpTextureManager.LoadTexture((int)FileLoadType.LOCAL, filePath, _ItemImage.transform.Find("Icon").gameObject, true, null);
        _ItemImage.transform.Find("Frame").GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "frame_" + _ShopInfo.rarity);
        _ItemImage.transform.Find("Frame").gameObject.SetActive(true);
        _ItemImage.SetActive(true);

        if (_ShopInfo.buy_type_id == ((int)Entity.UserShopDto.BuyType.Money).ToString())
        {
            // On the Amazon and Galaxy sub-stores the currency name comes before the price, and
            // elsewhere after it: price "120" with name "X" gives "X120" or "120X".
            if (EnvironmentManager.SubPlatformId() == (int)PlatformInfo.AMAZON_SUB_STORE ||
                EnvironmentManager.SubPlatformId() == (int)PlatformInfo.GALAXY_SUB_STORE)
            {
                _ItemCount.GetComponent<Text>().text = _ShopInfo.buy_type_name + _ShopInfo.price;
            }
            else
            {
                _ItemCount.GetComponent<Text>().text = _ShopInfo.price + _ShopInfo.buy_type_name;
            }
        }
        else
        {
            _ItemCount.GetComponent<Text>().text = _ShopInfo.price;
            // Only Item and Weapon payment types show an icon; any other type keeps it hidden from
            // Reset.
            if (_ShopInfo.buy_file_type_id == (int)FileType.Item)
            {
                _BuyItemIcon.GetComponent<CommonIconView>().SetItemIcon(_ShopInfo.buy_type_id, _ShopInfo.buy_type_rarity, true);
                _BuyItemIcon.SetActive(true);
            }
            else if (_ShopInfo.buy_file_type_id == (int)FileType.Weapon)
            {
                _BuyItemIcon.GetComponent<CommonIconView>().SetWeaponIcon(_ShopInfo.buy_type_id, _ShopInfo.buy_type_rarity, null, null, true);
                _BuyItemIcon.SetActive(true);
            }
        }
    }
}
