/*
 * One support deck slot bound to a single attribute. Init clears the slot, then shows level, HP,
 * ATK, rarity and the character image only when the unit's attribute_id equals _constAttributeID,
 * and returns whether it matched. OnTapPanel works only in the scene named SCENE_PROFILE, where it
 * opens the edit panel for this attribute and selects the slot's unit, or null when the slot is
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;

/// <summary>
/// サポートデッキ選択の際に出るUIのアタッチするスクリプトです
/// </summary>
public class SupportCharacterSelectPanel : MonoBehaviour
{
	/// <summary>
	/// キャラ情報
	/// </summary>
	[SerializeField]
	private GameObject _attributeIcon;    //属性アイコン

	[SerializeField]
	private GameObject _charaImage;    //キャラ画像

	/// <summary>
	/// パラメーター群
	/// </summary>
	[SerializeField]
	private GameObject _parameterPanel;    //パラメーター親

	/// <summary>
	/// パラメーターテキスト群
	/// </summary>
	[SerializeField]
	private GameObject _levelText;    //Lv

	[SerializeField]
	private GameObject _hpText;       //HP

	[SerializeField]
	private GameObject _atkText;      //ATK

	[SerializeField]
	private GameObject _rarityImage;

	private Entity.UserProfileDto.UserProfileUnitInfo _data;

	[SerializeField]
	private string _constAttributeID;
	public int ConstAttributeID
	{
		// Parses the inspector string on each read; a non-numeric value throws.
		get { return int.Parse(_constAttributeID); }
	}

	private static UnityEngine.Events.UnityAction<bool> ask;

	public bool Init(Entity.UserProfileDto.UserProfileUnitInfo info)
	{
		//初期化
		_data = null;
		_parameterPanel.SetActive(false);
		_levelText.SetActive(false);
		_hpText.SetActive(false);
		_atkText.SetActive(false);
		_rarityImage.SetActive(false);
		_charaImage.GetComponent<RawImage>().texture = null;
		// The image is cleared and made fully transparent, so a slot that does not match appears
		// empty.
		_charaImage.GetComponent<RawImage>().color = new Color(1,1,1,0);

		// The attribute is compared as a string against the inspector value, so both must be
		// written the same way.
		if (info!= null && info.attribute_id == _constAttributeID)
		{
			//データの登録
			_data = info;

			//パラメーター
			_parameterPanel.SetActive(true);
			_levelText.SetActive(true);
			_hpText.SetActive(true);
			_atkText.SetActive(true);

			_levelText.GetComponent<Text>().text = _data.unit_info.unit_lv;
			_hpText.GetComponent<Text>().text = _data.unit_info.hp;
			_atkText.GetComponent<Text>().text = _data.unit_info.atk;

			//レアリティー
			if (_rarityImage != null)
			{
				Image image = _rarityImage.GetComponent<Image>();
				// The sprite name is "rare_" followed by the rarity; the size is then set from the
				// sprite's texture rect so it shows at its pixel size.
				image.sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "rare_" + _data.unit_info.rarity);
				//画像のSizeを指定
				Vector2 vector = new Vector2(image.sprite.textureRect.width, image.sprite.textureRect.height);
				image.rectTransform.sizeDelta = vector;

				_rarityImage.SetActive(true);
			}

			//キャラ画像
			if (_charaImage != null)
			{
				// Builds a local unit image path from unit_id with a "_deck" suffix. The load
				// callback ignores the result.
				string path = HttpManager.CreateContentsPath((int)FileLoadType.LOCAL, (int)FileType.Unit, _data.unit_info.unit_id, ".png", _data.unit_info.unit_id, "_deck");

				var tex = new HttpTextureManager(this);
				tex.LoadTexture((int)FileLoadType.LOCAL, path, _charaImage, true, success => { });
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// パネルを押した時の処理
	/// </summary>
	public void OnTapPanel()
	{
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SCENE_PROFILE")
        {
			// In the profile scene, a click rejected by ClickManager does nothing.
			if (!ClickManager.Instance.isClickEvent()) return;
			CriSoundManager.Instance.PlayCue(Cri.SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);

			SupportCharacterView.Instance.OpenEditCharacterPanel(_constAttributeID);
			// The edit panel is opened for this attribute first, then the slot's unit (or null) is
			// selected, then ChangeSetButton(false) is called.
			if (_data != null) 
			SupportCharacterView.Instance.SelectCharaIcon(_data.unit_info); 
			else
			SupportCharacterView.Instance.SelectCharaIcon(null);

			SupportCharacterView.Instance.ChangeSetButton(false);
		}

	}
}
