/*
 * Displays one owned unit in the support character picker and marks whether it is already set as a
 * support unit. Init fills the frame, awake and attribute sprites and the BP value, then scans the
 * shared friend unit list to decide the selected state. It then tells SupportCharacterView where
 * to place its panels and which button state to use. A tap makes this unit the view's selection
 * and enables the set button only when the unit is not already set.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Entity.Common;
using Manager;

public class SupportCharaIcon : MonoBehaviour
{
	//	==============================
	//	Inspector
	//	==============================
	[SerializeField]
	private GameObject _image;
	[SerializeField]
	private GameObject _frame;
	[SerializeField]
	private GameObject _attributeIcon;
	[SerializeField]
	private GameObject _awakeRank;
    [SerializeField]
    private GameObject _bpText;

    //	==============================
    //	Member
    //	==============================
    Entity.UnitEntity.UnitInfo _info;

    /// <summary>
    /// True when this unit already appears in the friend unit list under the current attribute
    /// mode.
    /// </summary>
    bool _isSelected;

	public void Init( Entity.UnitEntity.UnitInfo info)
	{
        _info = info;
        _isSelected = false;

        _frame.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_" + info.rarity );

		_awakeRank.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/CommonAtlas", "frame_rare_" + info.awake_rank );

		_attributeIcon.GetComponent<Image>().sprite = Resources.GetSprite( "MainTexture/Common/AttributeAtlas", "global_attribute_" + info.attribute_id );

        // BP is hp plus atk, e.g. 1200 and 300 give 1500.
        int BP = int.Parse( info.hp ) + int.Parse( info.atk );
        _bpText.GetComponent<Text>().text = BP.ToString();

        if (ApiCommonDto.userFriendUnitInfo.friend_unit_list != null)
        {
            foreach (var item in ApiCommonDto.userFriendUnitInfo.friend_unit_list)
            {
                // In the view's no-attribute mode, an entry matches by its own attribute_id of "9"
                // plus the unit id. Otherwise it matches by the unit's attribute and unit id.
                if(SupportCharacterView.Instance.IsAttributeNon)
                {
                    if (item.attribute_id == 9.ToString() && item.unit_info.unit_id == _info.unit_id)
                        _isSelected = true;
                }
                else
                {
                    if (item.unit_info.attribute_id == _info.attribute_id && item.unit_info.unit_id == _info.unit_id )
                        _isSelected = true;
                }
            }
        }
        // When the already-set unit is also the view's current selection, the set button is turned
        // off.
        if (_isSelected && SupportCharacterView.Instance._selectCharaInfo == _info)
        {
            SupportCharacterView.Instance.ChangeSetButton(false);
        }

        if (SupportCharacterView.Instance._selectCharaInfo == _info && SupportCharacterView.Instance._selectCharaInfo != null)
        {
            SupportCharacterView.Instance.SetSelectPanel(_image.GetComponent<RectTransform>());
        }

        // The now-setting panel follows the icon of the unit that is already set.
        if (_isSelected)
            SupportCharacterView.Instance.SetNowSettingPanel(_image.GetComponent<RectTransform>());

        // 表示用の画像を取得する。
        string url = HttpManager.CreateContentsPath(0, 10, info.image_id, ".png", info.image_id, "_s");

        // The empty callback ignores whether the load succeeded.
        new HttpTextureManager(this).LoadTexture(0, url, _image, true, (success) =>
        {
        });
    }

    public void OnTap()
    {
        if (!ClickManager.Instance.isClickEvent()) return;

        CriSoundManager.Instance.PlayCue( 2, "CS-SE-System", 102 );

        SupportCharacterView.Instance.SelectCharaIcon(_info);

        // The set button is enabled only when the tapped unit is not already the set one.
        SupportCharacterView.Instance.ChangeSetButton(!_isSelected);
    }
}
