/*
 * Each ShopGroupButton shows one shop group. Init picks the button sprite from the group id, marks
 * the button as current when it matches the active group, and registers a click handler that
 * carries that group id. On click, the handler asks ShopView to reset the current markers, passing
 * a callback that shows this button's marker, then asks ShopView to reload the item list for the
 * group.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class ShopGroupButton : MonoBehaviour
{
    /// <summary>
    /// ボタン画像
    /// </summary>
    [SerializeField]
    private GameObject _ButtonImage;

    /// <summary>
    /// 現在選択中であることを指し示す画像
    /// </summary>
    [SerializeField]
    private GameObject _CurrentImage;

    private const string shopCoreSpriteName = "shop_list_core";
    private const string shopItemSpriteName = "shop_list_item";
    private const string shopSwapSpriteName = "shop_list_swap";
    private const string shopEventSpriteName = "shop_list_event";
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="shopGroupInfo">ショップグループ情報</param>
    /// <param name="activeShopGroupInfo">選択中ショップグループ情報</param>
    public void Init(Entity.UserShopDto.ShopGroupInfo shopGroupInfo, Entity.UserShopDto.ShopGroupInfo activeShopGroupInfo)
    {
        // shop_group_id must be numeric for int.Parse; an id that matches none of the four cases
        // leaves the sprite as it already was.
        switch (int.Parse(shopGroupInfo.shop_group_id))
        {
            case ((int)Entity.UserShopDto.ShopGroupType.Core):
                _ButtonImage.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", shopCoreSpriteName);
                break;
            case ((int)Entity.UserShopDto.ShopGroupType.Item):
                _ButtonImage.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", shopItemSpriteName);
                break;
            case ((int)Entity.UserShopDto.ShopGroupType.Change):
                _ButtonImage.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", shopSwapSpriteName);
                break;
            case ((int)Entity.UserShopDto.ShopGroupType.Event):
                _ButtonImage.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", shopEventSpriteName);
                break;
        }
        if (_ButtonImage.GetComponent<Image>().sprite != null)
        {
            Color bgColor = _ButtonImage.GetComponent<Image>().color;
            // Keeps the existing tint and replaces only the alpha channel, with 255.
            _ButtonImage.GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, 255.0f);
        }
        // The ids are compared as strings, and the marker is only ever turned on here; a
        // non-matching group leaves it in its current state.
        if (shopGroupInfo.shop_group_id == activeShopGroupInfo.shop_group_id)
        {
            _CurrentImage.SetActive(true);
        }
        // The lambda captures shopGroupInfo, so each click passes the id given to this Init call.
        this.gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick(shopGroupInfo.shop_group_id);
        });
    }

    public void OnClick(string shopGroupId)
    {
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.CueNamesType.CS_SE_SYSTEM, "CS-SE-System", (int)CriSoundManager.CueNamesType.CueNamesTypeCSServerConnect);
        ShopView.Instance.ResetShopGroupCurrent(() =>
        {
            _CurrentImage.SetActive(true);
        });
        ShopView.Instance.UpdateShopItemList(shopGroupId);
    }

    public void DisableCurrentImage()
    {
        _CurrentImage.SetActive(false);
    }
}
