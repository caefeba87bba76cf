/*
 * Fills one gift row from a UserGiftDto.GiftInfo and passes a tap on it to PresentView. Init
 * styles the row from PresentView's current tab, builds the text and picks the icon setter by
 * file_type_id. OnTapPanel sends the stored info to PresentView.SendGetApi, so Init must run
 * before any tap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;

public class PresentPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject _itemNameText;
	[SerializeField]
	private List<Texture> _panelBackgroundTexture;
	[SerializeField]
	private GameObject _backgroundPanel;

	/// <summary>
	/// OnTapPanel sends this gift, and only Init sets it.
	/// </summary>
	private UserGiftDto.GiftInfo _info; //更新時に使用する値生成時は必ず入れる


	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="info"></param>
	public void Init(UserGiftDto.GiftInfo info)
	{
		_info = info;
		_itemNameText.GetComponent<Text>().text = string.Empty;
		// Unreceived tabs get texture 0 and a working button. History rows get texture 1 and a
		// disabled button, so the list needs at least two textures.
		switch (SingletonMonoBehaviourFast<PresentView>.Instance.GetNowTab())
		{
			case PresentView.PANEL_TAB_ID.NO_LIMIT:
			case PresentView.PANEL_TAB_ID.LIMIT:
				_backgroundPanel.GetComponent<RawImage>().texture = _panelBackgroundTexture[0];
				_backgroundPanel.GetComponent<Button>().enabled = true;
				break;

			case PresentView.PANEL_TAB_ID.RECEIVE_HISTORY:
				_backgroundPanel.GetComponent<RawImage>().texture = _panelBackgroundTexture[1];
				_backgroundPanel.GetComponent<Button>().enabled = false;
				break;
		}

		string titleText = info.title;
		// Each non-empty part gets its own line. For example, a title, an item name and a limit
		// date give three lines.
		if (info.item_name != string.Empty)
		{
			titleText += '\n' + info.item_name;
		}

		if (info.limit_date != string.Empty)
		{
			titleText += '\n' + info.limit_date;
		}

		_itemNameText.GetComponent<Text>().text = titleText;

		//ファイルタイプごとに取得するiconを変更する
		switch (info.file_type_id)
		{
			case 10: // ユニット
			case 13: // アバター
				gameObject.GetComponent<CommonIconView>().SetUnitIcon(info.image_id, info.rarity, info.attribute_id, "0", true);
				break;

			case 30: // 武器
				gameObject.GetComponent<CommonIconView>().SetWeaponIcon(info.image_id, info.rarity, info.attribute_id, "0", true);
				break;

			case 40: // アイテム
				gameObject.GetComponent<CommonIconView>().SetItemIcon(info.image_id, info.rarity, true);
				break;
		}
	}

	//選択時処理
	public void OnTapPanel()
	{
		//タッチチェック
		if (ClickManager.Instance.isClickEvent() == false) return;

		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-System", 102);

		//ここでプレゼント受取りAPIを叩く
		SingletonMonoBehaviourFast<PresentView>.Instance.SendGetApi(_info);
	}
}
