/*
 * Displays one weapon, either as a list cell or as a detail panel. setData copies a WeaponInfo
 * into string fields, zeroes exp at max level, caches HP plus ATK and marks the view initialized.
 * Refresh, which also runs from Start and OnEnable, pushes those fields into whichever optional
 * widgets are wired. It takes the icon from the scroll owner's texture cache or loads it over
 * HTTP. SetuUnitInfoAdd stores a second WeaponInfo as a synthesis preview, which Refresh lays over
 * exp, level, HP and ATK, tinting raised values green.
 */
using Entity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WeaponItemView : MonoBehaviour
{
	public enum SkillSlotType{
		Red = 1, Blue = 2, Green = 3, Free = 9,
	}

	// Disable -> Enable -> None
	public enum SkillStatus {
		Disable = 0, Enable = 1, None = 9
	}

    /// <summary>
    /// Raw record from the last setData call; Refresh reads level, skill level and effect type ids
    /// straight from it rather than from the copied string fields.
    /// </summary>
    public WeaponEntity.WeaponInfo weaponInfo;
	[SerializeField]
	private Toggle toggle;
	[SerializeField]
	private Text name;
	[SerializeField]
	private Text lv;
	[SerializeField]
	private Text max_lv;
	[SerializeField]
	private Text exp;
	[SerializeField]
	private Text exp_max;
	[SerializeField]
	private Slider expSlider;
	[SerializeField]
	private Image rarityFrame;
	[SerializeField]
	private Image hogehoge;
	[SerializeField]
	private Text hp;
	[SerializeField]
	private Text atk;
	[SerializeField]
	private Text total;
	[SerializeField]
	private Text statusName;
	[SerializeField]
	private Image attribute;
	[SerializeField]
	private Text attribute_name;
	[SerializeField]
	private Text weapon_type_name;
	[SerializeField]
	private GameObject skillParent;
	[SerializeField]
	private GameObject bottomStatusParent;

	// Skill
	[SerializeField]
	private GameObject skillLvText;
	[SerializeField]
	private GameObject mainSkill;
	[SerializeField]
	private Image mainSkillStatus;
	[SerializeField]
	private Text mainSkillText;
	[SerializeField]
	private Text mainSkillDescription;
	[SerializeField]
	private GameObject subSkill;
	[SerializeField]
	private Image subSkillStatus;
	[SerializeField]
	private Text subSkillText;
	[SerializeField]
	private Text subSkillDescription;

	[SerializeField]
	private Image rarity;
	[SerializeField]
	private Image rarityTextImage;
	/// <summary>
	/// Suffix used in the weapon image path; if it is empty, the first Refresh replaces it with
	/// "_s" and it keeps that value.
	/// </summary>
	[SerializeField]
	private string option;
	[SerializeField]
	private GameObject image;
	[SerializeField]
	private Image party_mark;
	[SerializeField]
	private Image lock_flg;
	[SerializeField]
	private CommonIconView commonIconView;
	[SerializeField]
	private Toggle lockToggle;
	/// <summary>
	/// Chooses which value the total label shows in Refresh; SKILL also blanks statusName and turns
	/// skillParent on.
	/// </summary>
	public ItemViewToggleStatusType statusType;
	[SerializeField]
	private GameObject selectIndexSircle;
	[SerializeField]
	private GameObject selectIndexText;
	/// <summary>
	/// Zero-based position of this item in a multi-selection, or -1 when unselected;
	/// RefreshSelectIndex shows it as selectIndex + 1.
	/// </summary>
	public int selectIndex = -1;

	// Attribute
	public string _user_weapon_id;
	public string _weapon_id;
	public string _weapon_name;
	public string _lv;
	public string _max_lv;
	public string _exp;
	/// <summary>
	/// Holds max_exp from the record, the exp still needed; Refresh shows _exp + _next_exp as the
	/// max label.
	/// </summary>
	public string _next_exp;
	public string _attribute_id;
	public string _attribute_name;
	public string _weapon_type_id;
	public string _weapon_type_name;
	public string _rarity;
	public string _awake_rank;
	public int    _main_deck_type_id;
	public int    _sub_deck_type_id;
	public string _hp;
	public string _atk;
	public string _lock_flag;
	public string _gold;
	public string _regist_date;

	// Skill
	public int _main_skill_status;
	public string _main_skill_name;
	public string _main_skill_description;
	public int _sub_skill_status;
	public string _sub_skill_name;
	public string _sub_skill_description;

	// Add
	private WeaponEntity.WeaponInfo _weaponInfoAdd = null;

	/// <summary>
	/// HP plus ATK from setData, e.g. HP 1200 and ATK 300 give 1500; shown when statusType is BP.
	/// </summary>
	public int total_param;
	/// <summary>
	/// Starts as deck_type_id != 0 in setData; the list controller's refresh event may overwrite it
	/// by checking all decks.
	/// </summary>
	public bool assigned;
	public bool locked;
	/// <summary>
	/// When set, the icon is drawn at half alpha once a texture is in place.
	/// </summary>
	public bool transparent;
	public GameObject statusView;
	public GameObject skillView;
	/// <summary>
	/// Set only by setData for a named weapon; until then Refresh returns at once, so Start and
	/// OnEnable before any data do nothing.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Icon material captured on the first SetIconMaterial call so SetDefaultMaterial can put it
	/// back.
	/// </summary>
	private Material defaultMaterial;
	/// <summary>
	/// Optional list owner whose texture cache is checked before downloading; when null the icon is
	/// loaded over HTTP each time.
	/// </summary>
	private ItemViewOnUpdateItem infinitScrollOwner;
	public ItemViewOnUpdateItem InfinitScrollOwner {
		set { infinitScrollOwner = value; }
	}

	private void Start()
	{
		Refresh ();
	}

	// 表示データをリフレッシュする
	public void Refresh()
	{
		// アクティブでない場合 返却
		if (!gameObject.activeInHierarchy || !initialized) return;

		// An empty name hides both the status and skill panels and stops before any label is
		// touched.
		if (string.IsNullOrEmpty (_weapon_name)) {
			statusView.SetActive (false);
			skillView.SetActive (false);
			return;
		}

		Debug.Log("WeaponItemView:Refresh()");

		// 名前
		if (name != null) {
			name.text = _weapon_name;
		}

		// Lv
		if (lv != null) {
			lv.text = _lv;
		}

		// Max_Lv
		if (max_lv != null) {
			max_lv.text = _max_lv;
		}

		// HP
		if (hp != null) {
			hp.text = _hp;
		}

		// Atk
		if (atk != null) {
			atk.text = _atk;
		}

		// BP BPの差分
		if (total != null && statusName != null) {
			// Label shows the enum member name, e.g. ATK, and the switch picks the matching value
			// from weaponInfo.
			statusName.text = statusType.ToString ();
			bool skillVisible = false;
			switch (statusType) {
			case ItemViewToggleStatusType.BP:
				total.text = total_param.ToString();
				break;
			case ItemViewToggleStatusType.LV:
				// Shown as e.g. "12/40" from the record, not from the copied fields.
				total.text = weaponInfo.lv + "/" + weaponInfo.max_lv;
				break;
			case ItemViewToggleStatusType.ATK:
				total.text = weaponInfo.atk;
				break;
			case ItemViewToggleStatusType.HP:
				total.text = weaponInfo.hp;
				break;
			case ItemViewToggleStatusType.SKILL:
				skillVisible = true;
				statusName.text = string.Empty;
				// Weapons without a skill show a dash in place of a skill level.
				if (StrengthSceneManager.IsWeaponHaveSkill (weaponInfo))
					total.text = "LV " + weaponInfo.skill_lv + "/" + weaponInfo.max_skill_lv;
				else
					total.text = "-";
				break;
			default:
				total.text = string.Empty;
				break;
			}

			if (skillParent != null)
				skillParent.SetActive (skillVisible);
		}

		// Attribute
		if (attribute_name != null) {
			attribute_name.text = _attribute_name;
		}

		// Weapon Type
		if (weapon_type_name != null) {
			weapon_type_name.text = _weapon_type_name;
		}

		// Atlas shared by the main and sub skill effect icons below.
		string PATH = "MainTexture/DeckScene/DeckAtlas";

		// SKILL LVを表示
		if (skillLvText != null) {
			if (StrengthSceneManager.IsWeaponHaveSkill (weaponInfo)) {
				skillLvText.SetActive (true);
				skillLvText.GetComponent<Text>().text = "SKILL Lv. " + weaponInfo.skill_lv + "/" + weaponInfo.max_skill_lv;
			}
			else
				skillLvText.SetActive (false);
		}

		// Main Skill Effect
		if (mainSkillStatus != null) {
			if (_main_deck_type_id != 0) {
				// Sprite name is the effect name, an underscore and the deck type id, so effect
				// name E with deck type 2 gives "E_2"; deck type 0 hides the icon instead.
				string spriteName = GetEffectSpriteName(weaponInfo.main_effect_type_id) + "_" + _main_deck_type_id;
				mainSkillStatus.sprite = Resources.GetSprite (PATH, spriteName);
				mainSkillStatus.gameObject.SetActive (true);
			}
			else
				mainSkillStatus.gameObject.SetActive (false);
		}

		// Main Skill Name
		if (mainSkillText != null) {
			mainSkillText.text = _main_skill_name;
		}

		// Main Skill Description
		if (mainSkillDescription != null) {
			mainSkillDescription.text = _main_skill_description;
		}

		// Main Skill
		if (mainSkill != null) {
			// Main skill block is shown only when the weapon has a main deck type.
			mainSkill.SetActive (_main_deck_type_id != 0);
		}

		// Sub Skill Effect
		if (subSkillStatus != null) {
			if (_sub_deck_type_id != 0) {
				string spriteName = GetEffectSpriteName(weaponInfo.sub_effect_type_id) + "_" + _sub_deck_type_id;
				subSkillStatus.sprite = Resources.GetSprite (PATH, spriteName);
				subSkillStatus.gameObject.SetActive (true);
			}
			else
				subSkillStatus.gameObject.SetActive (false);
		}

		// Sub Skill Name
		if (subSkillText != null) {
			subSkillText.text = _sub_skill_name;
		}

		// Sub Skill Description
		if (subSkillDescription != null) {
			subSkillDescription.text = _sub_skill_description;
		}

		// Sub Skill
		if (subSkill != null) {
			subSkill.SetActive (_sub_deck_type_id != 0);
		}

		// Exp
		if (exp != null) {
			exp.text = _exp;
		}

		// Next_Exp
		if (exp_max != null) {
			// Max label is the sum of gained and remaining exp, e.g. exp 30 and next 70 show 100.
			exp_max.text = (int.Parse(_next_exp) + int.Parse(_exp)).ToString();
		}

		// Slider
		if (expSlider != null) {
			// A zero remainder leaves the bar empty; at max level setData has set both values to
			// 0, which would otherwise make this 0 divided by 0.
			if (float.Parse(_next_exp) == 0) {
				expSlider.value = 0;
			}
			else {
				// Fill is gained over total, e.g. 30 / (30 + 70) = 0.3.
				expSlider.value = Mathf.Clamp (float.Parse(_exp) / (float.Parse(_exp) + float.Parse(_next_exp)), 0, 1);
			}
		}

		// Rarity text
		if (rarityTextImage != null) {
			rarityTextImage.sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "rare_" + _rarity);
			// Resizes the image to the sprite's own rect so each rarity label keeps its native
			// size.
			Vector2 size = new Vector2(rarityTextImage.sprite.textureRect.width, rarityTextImage.sprite.textureRect.height);
			rarityTextImage.rectTransform.sizeDelta = size;
		}

		// Party_Mark
		if (party_mark != null){
			party_mark.gameObject.SetActive (assigned);
		}

		// Lock_Flg
		if (lock_flg != null) {
			lock_flg.gameObject.SetActive (locked);
		}

		// Image
		image.GetComponent<RawImage> ().texture = null;
		image.GetComponent<RawImage> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

		// Without a CommonIconView the frames, attribute and image are set here; otherwise that
		// shared view draws the icon.
		if (commonIconView == null) {
			// Rarity
			if (rarity != null) {
				// Frame sprite follows the awake rank, while rarityFrame below follows _rarity.
				int rarityId = int.Parse (_awake_rank);
				rarity.sprite = Resources.GetSprite ("MainTexture/Common/CommonAtlas", "frame_rare_" + rarityId);
			}

			// Attribute
			if (attribute != null && !string.IsNullOrEmpty (_attribute_id)) {
				attribute.sprite = Resources.GetSprite ("MainTexture/Common/AttributeAtlas", "global_attribute_" + _attribute_id);
			}

			// rarityFrame
			if (rarityFrame != null) {
				rarityFrame.sprite = Resources.GetSprite ("MainTexture/Common/CommonAtlas", "frame_" + _rarity);
			}

			if (image != null) {
				if (option == string.Empty) {
					option = "_s";
				}
				string imagePath = Manager.HttpManager.CreateContentsPath (0, 30, _weapon_id, ".png", _weapon_id, option);
				// Cache key is the "Weapon" category plus the full image path, so the same weapon
				// and suffix share one texture.
				if (infinitScrollOwner != null && infinitScrollOwner.ContainsTextureCash ("Weapon", imagePath)) {
					image.GetComponent<RawImage> ().texture = infinitScrollOwner.GetTextureCash ("Weapon", imagePath);
					//半透明設定
					if (transparent) {
						image.GetComponent<RawImage> ().color = new Color (1f, 1f, 1f, 0.5f);
					}
				} else {
					// After the load completes, the texture is stored in the owner's cache so
					// later Refresh calls skip the download.
					new Manager.HttpTextureManager (this).LoadTexture (0, imagePath, image, true, delegate(bool arg0) {
						if (infinitScrollOwner != null) {
							infinitScrollOwner.AddTextureCash ("Weapon", imagePath, image.GetComponent<RawImage> ().texture);
						}
						//半透明設定
						if (transparent) {
							image.GetComponent<RawImage> ().color = new Color (1f, 1f, 1f, 0.5f);
						}
					});
				}
			}


		}else{
			commonIconView.SetWeaponIcon (_weapon_id, _rarity, _attribute_id, _awake_rank, true);
			//半透明設定
			if (transparent) {
				image.GetComponent<RawImage> ().color = new Color (1f, 1f, 1f, 0.5f);
			}
		}
		// アイコン画像が正常に表示しきれなかった場合
		if (image.GetComponent<RawImage> ().texture == null) {
			image.GetComponent<RawImage> ().color = new Color (1f, 1f, 1f, 0f);
		}
		// トグルのオンオフ
		if (lockToggle != null) {
			// Toggle is on only for a lock flag of exactly "1".
			lockToggle.isOn = _lock_flag == "1" ? true : false;
		}

		// Select Index
		RefreshSelectIndex ();


		// 合成予測表示時の色
		if (_weaponInfoAdd != null) {
			// Preview values replace the displayed ones; each label turns green only when the
			// preview exceeds the current value, e.g. lv 10 becoming 12.
			bool isChange = false;

			isChange = false;
			// exp
			if (_weaponInfoAdd.exp != null) {
				exp.text = _weaponInfoAdd.exp;

				// Exp is also marked when the level rises, because exp can fall after a level-up,
				// e.g. exp 80 at lv 5 becoming exp 10 at lv 6.
				if (int.Parse (_exp) < int.Parse (_weaponInfoAdd.exp)
					|| int.Parse (_lv) < int.Parse (_weaponInfoAdd.lv)) {
					isChange = true;
				}
			}
			SetColor (ref exp, isChange);

			// exp_max
			if (_weaponInfoAdd.max_exp != null) {
				exp_max.text = _weaponInfoAdd.max_exp;

				if (expSlider != null) {
					if (int.Parse (_weaponInfoAdd.max_exp) == 0) {
						expSlider.value = 0;
					} else {
						// Preview fill is exp over max_exp directly, unlike the base slider, which
						// divides by the sum of exp and next exp.
						expSlider.value = Mathf.Clamp (float.Parse (_weaponInfoAdd.exp) / float.Parse (_weaponInfoAdd.max_exp), 0, 1);
					}
				}
			}

			isChange = false;
			// lv
			if (_weaponInfoAdd.lv != null) {
				lv.text = _weaponInfoAdd.lv;

				if (int.Parse (_lv) < int.Parse (_weaponInfoAdd.lv)) {
					isChange = true;
				}
			}
			SetColor (ref lv, isChange);

			isChange = false;
			// max_lv
			if (_weaponInfoAdd.max_lv != null && _weaponInfoAdd.max_lv != string.Empty) {
				max_lv.text = _weaponInfoAdd.max_lv;

				if (int.Parse (_max_lv) < int.Parse (_weaponInfoAdd.max_lv)) {
					isChange = true;
				}
			}
			SetColor (ref max_lv, isChange);

			isChange = false;
			// hp
			if (_weaponInfoAdd.hp != null) {
				hp.text = _weaponInfoAdd.hp;

				if (int.Parse (_hp) < int.Parse (_weaponInfoAdd.hp)) {
					isChange = true;
				}
			}
			SetColor (ref hp, isChange);

			isChange = false;
			// atk
			if (_weaponInfoAdd.atk != null) {
				atk.text = _weaponInfoAdd.atk;

				if (int.Parse (_atk) < int.Parse (_weaponInfoAdd.atk)) {
					isChange = true;
				}
			}
			SetColor (ref atk, isChange);
		}
	}

	/// <summary>
	/// Numbered circle appears only for an item with an index on a toggled-on cell, e.g.
	/// selectIndex 0 shows "1".
	/// </summary>
	public void RefreshSelectIndex(){
		if (selectIndexText != null) {
			if (selectIndex >= 0 && toggle.isOn) {
				selectIndexText.GetComponent <Text> ().text = (selectIndex + 1).ToString ();
				selectIndexSircle.SetActive (true);
			} else {
				selectIndexSircle.SetActive (false);
			}
		}
	}

	// アクティブ変更時に再表示
	private void OnEnable () {
		Refresh ();
	}

	/// <summary>
	/// Always stores the record, but copies fields and sets initialized only for a named weapon; it
	/// does not redraw, so a caller must call Refresh or rely on OnEnable.
	/// </summary>
	public void setData(WeaponEntity.WeaponInfo _weaponInfo)
	{
		weaponInfo = _weaponInfo;

		if (string.IsNullOrEmpty (_weaponInfo.weapon_name)) {
			return;
		}

		_user_weapon_id = _weaponInfo.user_weapon_id;
		_weapon_id      = _weaponInfo.weapon_id;
		_weapon_name    = _weaponInfo.weapon_name;
		_lv             = _weaponInfo.lv;
		_max_lv         = _weaponInfo.max_lv;
		_exp            = _weaponInfo.exp;
		_next_exp       = _weaponInfo.max_exp;
		_attribute_id   = _weaponInfo.attribute_id;
		_attribute_name = _weaponInfo.attribute_name;
		_weapon_type_id = _weaponInfo.weapon_type_id;
		_weapon_type_name = _weaponInfo.weapon_type_name;
		_rarity         = _weaponInfo.rarity;
		_awake_rank     = _weaponInfo.awake_rank;
		_hp             = _weaponInfo.hp;
		_atk            = _weaponInfo.atk;
		_lock_flag      = _weaponInfo.lock_flag;
		_main_deck_type_id = _weaponInfo.main_deck_type_id;
		_sub_deck_type_id = _weaponInfo.sub_deck_type_id;

		// スキル
		_main_skill_status         = _weaponInfo.main_skill_status;
		_main_skill_name           = _weaponInfo.main_skill_name;
		_main_skill_description    = _weaponInfo.main_skill_description;
		_sub_skill_status          = _weaponInfo.sub_skill_status;
		_sub_skill_name            = _weaponInfo.sub_skill_name;
		_sub_skill_description     = _weaponInfo.sub_skill_description;
		_gold           = _weaponInfo.gold;
		_regist_date    = _weaponInfo.regist_date;

		// 覚醒ランク
		_awake_rank     = _weaponInfo.awake_rank;

		assigned = weaponInfo.deck_type_id != 0;
		locked = weaponInfo.lock_flag == "1";
		// Both values must be present, since int.Parse cannot read an empty string.
		if (!string.IsNullOrEmpty(weaponInfo.lv) && !string.IsNullOrEmpty(weaponInfo.max_lv)) {
			// Lvが最大値に達した場合は、強化経験値を0にする
			if (int.Parse (weaponInfo.lv) >= int.Parse (weaponInfo.max_lv)) {
				_exp = "0";
				_next_exp = "0";
			}
		}

		// BPを計算して保持しておく
		if (!string.IsNullOrEmpty (_hp) && !string.IsNullOrEmpty (_atk)) {
			total_param = int.Parse (_hp) + int.Parse (_atk);
		}

		initialized = true;
	}

	// ステータスView
	public void StatusView(){
		statusView.SetActive (true);
		skillView.SetActive (false);
	}

	// スキルView
	public void SkillView(){
		statusView.SetActive (false);
		skillView.SetActive (true);
	}

	/// <summary>
	/// A null argument clears the preview. When the preview level has reached the current max
	/// level, its exp is zeroed so the preview bar shows empty. Call it after setData, since
	/// IsMaxLevel reads weaponInfo.
	/// </summary>
	public void SetuUnitInfoAdd(WeaponEntity.WeaponInfo weaponInfoAdd){
		_weaponInfoAdd = weaponInfoAdd;

		if (_weaponInfoAdd != null && IsMaxLevel()) {
			_weaponInfoAdd.exp = "0";
			_weaponInfoAdd.max_exp = "0";
		}
	}

	/// <summary>
	/// Compares the preview level with the current record's max level; a null preview level counts
	/// as not at max.
	/// </summary>
	public bool IsMaxLevel() {
		if (_weaponInfoAdd.lv == null)
			return false;

		return int.Parse (_weaponInfoAdd.lv) >= int.Parse (weaponInfo.max_lv);
	}

	/// <summary>
	/// Only the first call saves the original material, so repeated swaps still restore the real
	/// default.
	/// </summary>
	public void SetIconMaterial(Material mat){
		if (defaultMaterial == null) {
			defaultMaterial = image.GetComponent<RawImage> ().material;
		}
		image.GetComponent<RawImage> ().material = mat;
	}
	public void SetDefaultMaterial(){
		if (defaultMaterial != null) {
			image.GetComponent<RawImage> ().material = defaultMaterial;
		}
	}

	public void VisibleBottomStatus(bool visible){
		if (bottomStatusParent != null) {
			bottomStatusParent.SetActive (visible);
		}
	}

	/// <summary>
	/// Green marks a raised preview value; otherwise white is set again so an earlier tint does not
	/// stay.
	/// </summary>
	private void SetColor(ref Text textUi, bool isChange){
		if (isChange) {
			textUi.color = new Color (   0.45f, 1f, 0.45f);
		} else {
			textUi.color = new Color (   1f, 1f, 1f);
		}
	}

	/// <summary>
	/// 効果タイプIdから画像名を取得する
	/// </summary>
	/// <returns>The effect sprite name.</returns>
	/// <param name="_effectTypeId">Effect type identifier.</param>
	private string GetEffectSpriteName(int _effectTypeId) {
		string _strEffectTypeId = string.Empty;
		// Listed effect types use their own numeric id as the sprite name; any other id falls back
		// to one shared sprite name.
		switch ((EffectType)_effectTypeId) {
		case EffectType.AtkUp:
		case EffectType.DefUp:
		case EffectType.HpUp:
		case EffectType.AttributeUp:
		case EffectType.WeaknessUp:
		case EffectType.ResistUp:
		case EffectType.ActiveSkillDamageUp:
		case EffectType.SpSkillDamageUp:
		case EffectType.CriDamageUp:
			_strEffectTypeId = _effectTypeId.ToString();
			break;
		default:
			_strEffectTypeId = "3999"; // クエスト攻撃力UP以外は割まだスプライトが定義されていないため暫定対応
			break;
		}

		return _strEffectTypeId;
	}
}
