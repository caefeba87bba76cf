/*
 * Shows one unit's data in a list row or detail panel and can preview stat gains from a second set
 * of data. setUnitData copies a UnitInfo into string fields and marks the view initialized;
 * Refresh then writes those strings into whichever UI references are assigned and rebuilds the
 * skill entries. Refresh returns early until setUnitData has run, and it also runs from Start and
 * OnEnable, so a view that is inactive when its data arrives fills itself in once it becomes
 * active. The portrait comes from the owning scroll list's texture cache when present, otherwise
 * from a load whose callback adds it to that cache. SetuUnitInfoAdd supplies comparison data that
 * Refresh shows in place of the base values, tinting each gain green.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Manager;

/// <summary>
/// ユニットビュー
/// </summary>
public class UnitItemView : MonoBehaviour
{
    /// <summary>ユニット情報</summary>
    public Entity.UnitEntity.UnitInfo unitInfo;
    /// <summary>トグル</summary>
    [SerializeField] UnityEngine.UI.Toggle toggle;
    /// <summary>キャラ名テキスト</summary>
    [SerializeField] Text unit_name;
    /// <summary>Lv</summary>
    [SerializeField] Text unit_lv;
    /// <summary>最大Lv</summary>
    [SerializeField] Text max_lv;
    /// <summary>レア度画像</summary>
    [SerializeField] Image rarity;
    /// <summary>レア度枠画像</summary>
    [SerializeField] Image rarityFrame;
    /// <summary>レア度文字画像</summary>
    [SerializeField] Image rarityTextImage;
    /// <summary>属性</summary>
    [SerializeField] Image attribute;
    /// <summary>属性名</summary>
    [SerializeField] Text attribute_name;
    /// <summary>武器タイプ名</summary>
    [SerializeField] Text weapon_type_name;
    /// <summary>スタイルマーク</summary>
    [SerializeField] Image style;
    /// <summary>スタイル</summary>
    [SerializeField] Text style_type_name;
    /// <summary>最大HP</summary>
    [SerializeField] Text max_hp;
    /// <summary>現在HP</summary>
    [SerializeField] Text hp;
    /// <summary>現在ATK</summary>
    [SerializeField] Text atk;
    /// <summary>総合力</summary>
    [SerializeField] Text total;
    [SerializeField] Text statusName;
    [SerializeField] Text skill;
    /// <summary>素早さ</summary>
    [SerializeField] Text agi;
    /// <summary>防御力</summary>
    [SerializeField] Text def;
    /// <summary>経験値</summary>
    [SerializeField] Text exp;
    [SerializeField] Text exp_max;
    /// <summary>経験値ゲージ</summary>
    [SerializeField] Slider expSlider;
    /// <summary>ストーリー文テキスト</summary>
    [SerializeField] Text story_text;
    /// <summary>ユニット画像</summary>
    [SerializeField] GameObject image;
    [SerializeField] Image party_mark;

    /// <summary>オプション(デフォルト画像などのセット)</summary>
    [SerializeField] string option;

    /// <summary>
    /// Template cloned once per skill entry under the special, battle or support skill roots below.
    /// </summary>
    [SerializeField] DeckSkillView skillPrefab;
    [SerializeField] GameObject spSkillRoot;
    [SerializeField] GameObject battleSkillRoot;
    [SerializeField] GameObject supportSkillRoot;
    [SerializeField] CommonIconView commonIconView;

    /// <summary>
    /// Chooses what the total text shows in Refresh: BP shows total_param, LV shows "level/max",
    /// ATK and HP show the raw values, and SKILL or any other value shows an empty string.
    /// </summary>
    public ItemViewToggleStatusType statusType = ItemViewToggleStatusType.BP;

    /// <summary>
    /// String copies of the unit's data, filled by setUnitData and read by Refresh; exp, next_exp
    /// and agi default to "0" when empty, so the numeric parsing in Refresh has something to work
    /// with.
    /// </summary>
    public string _unit_id;
    public string _unit_name;
    public string _unit_lv;
    public string _max_lv;
    public string _rarity;
    public string _attribute_id;
    public string _attribute_name;
    public string _style_type_name;
    public string _weapon_type_name;
    public string _max_hp;
    public string _hp;
    public string _atk;
    public string _agi;
    public string _spd_name;
    public string _def;
    public string _exp;
    public string _next_exp;
    public string _story_text;
    public string _cri_rate;
    public string _attack_count;
    public string _skill_count;
    public string _awake_rank;
    public Entity.UnitEntity.SpSkillInfo sp_skill_info;

    public List<Entity.UnitEntity.ActiveSkillInfo> active_skill_list;
    public List<Entity.UnitEntity.AutoSkillInfo> auto_skill_list;


    /// <summary>
    /// Skill entries made by the previous Refresh, kept so the next Refresh can destroy them before
    /// rebuilding; without this, entries would pile up on each refresh.
    /// </summary>
    List<GameObject> activeSkillItem = new List<GameObject>();
    List<GameObject> autoSkillItem = new List<GameObject>();
    GameObject spSkillItem;

    /// <summary>
    /// hp + atkで計算
    /// </summary>
    public int total_param;
    /// <summary>
    /// Comparison data from SetuUnitInfoAdd; when set, Refresh shows its exp, level, hp and atk
    /// over the base values and colours any gains.
    /// </summary>
    private Entity.UnitEntity.UnitInfo _unitInfoAdd;

    /// <summary>パーティーメンバー</summary>
    public bool assigned = false;
    /// <summary>アイコン半透過フラグ</summary>
    public bool transparent = false;

    /// <summary>
    /// 初期化されているか
    /// </summary>
    bool initialized = false;

    /// <summary>
    /// 経験値テキストのGetProperty
    /// </summary>
    /// <value>経験値テキスト</value>
    public Text TextExp
    {
        get { return exp; }
    }

    /// <summary>
    /// 経験値最大値のGetProperty
    /// </summary>
    /// <value>経験値最大値</value>
    public Text TextExpMax
    {
        get { return exp_max; }
    }

    /// <summary>
    /// The RawImage's own material, captured the first time SetIconMaterial swaps it, so
    /// SetDefaultMaterial can put it back.
    /// </summary>
    Material defaultMaterial;

    /// <summary>
    /// 所有しているインスタンスの取得＆セット
    /// </summary>
    /// <value>ItemViewOnUpdateItem</value>
    public ItemViewOnUpdateItem InfinitScrollOwner
    {
        set { infinitScrollOwner = value; }
    }
    /// <summary>
    /// Scroll list that owns this row; its texture cache under the "Unit" key lets recycled rows
    /// skip reloading portraits already fetched.
    /// </summary>
    private ItemViewOnUpdateItem infinitScrollOwner;


    void Start()
    {
        Refresh();
    }

    void Update()
    {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void Refresh()
    {
        // Skips inactive objects and views that have no data yet; such a view is filled in by
        // OnEnable, or once setUnitData has run, on a later Refresh.
        if (!gameObject.activeInHierarchy || !initialized) return;

        if (unit_name != null)
        {
            unit_name.text = _unit_name;
        }
        if (unit_lv != null)
        {
            unit_lv.text = _unit_lv;
        }
        if (max_lv != null)
        {
            max_lv.text = _max_lv;
        }

        if (attribute_name != null)
        {
            attribute_name.text = _attribute_name;//属性はmasterから引っ張る
        }
        if (style_type_name != null)
        {
            style_type_name.text = _style_type_name; //スタイルマーク
        }
        if (max_hp != null)
        {
            max_hp.text = _max_hp;
        }
        if (hp != null)
        {
            hp.text = _hp;
        }
        if (atk != null)
        {
            atk.text = _atk;
        }
        if (agi != null)
        {
            // The agility label shows the speed name string, not the numeric _agi value.
            agi.text = _spd_name;
        }

        if (def != null)
        {
            def.text = _def;
        }
        if(total != null)
        {
            switch (statusType)
            {
                case ItemViewToggleStatusType.BP:  // 編成BP
                    total.text = total_param.ToString();
                    break;
                case ItemViewToggleStatusType.LV:  // LV
                    // Adding the char '/' to a string concatenates, so a level of "45" with a max
                    // of "80" shows "45/80".
                    total.text = unitInfo.unit_lv + '/' + unitInfo.max_lv;
                    break;
                case ItemViewToggleStatusType.ATK:  // ATK
                    total.text = unitInfo.atk;
                    break;
                case ItemViewToggleStatusType.HP:  // HP
                    total.text = unitInfo.hp;
                    break;
                case ItemViewToggleStatusType.SKILL:  // スキル
                    total.text = string.Empty;
                    break;
                default:
                    total.text = string.Empty;
                    break;
            }
        }
        if(statusName !=null)
        {
            // Shows the enum member's name, such as "BP" or "ATK", as the label for the total
            // value.
            statusName.text = statusType.ToString();
        }

        if (weapon_type_name != null)
        {
            weapon_type_name.text = _weapon_type_name;
        }
        if (story_text != null)
        {
            story_text.text = _story_text;
        }
        if (exp != null)
        {
            exp.text = _exp;
        }

        if (exp_max != null)
        {
            // The shown maximum is the exp already earned plus the exp still needed; for example,
            // exp "30" and next_exp "70" show "100".
            exp_max.text = (int.Parse(_next_exp) + int.Parse(_exp)).ToString();
        }

        if (expSlider != null)
        {
            // A next_exp of zero gives an empty gauge instead of a division, which also covers a
            // unit whose exp fields were both defaulted to "0".
            if (float.Parse(_next_exp) == 0)
            {
                expSlider.value = 0f;
            }
            else
            {
                // Fills by the share of the level already earned; for example, 30 / (30 + 70) =
                // 0.3.
                expSlider.value = Mathf.Clamp(float.Parse(_exp) / (float.Parse(_exp) + float.Parse(_next_exp)), 0f, 1f);
            }
        }

        if (skill != null)
        {
            skill.text = _skill_count;
        }

        // Old skill entries are destroyed and the tracking lists cleared before new ones are made,
        // so every Refresh shows exactly the current skill data.
        if(spSkillItem != null)
        {
            Destroy(spSkillItem);
        }
        foreach (GameObject item in activeSkillItem)
        {
            Destroy(item);
        }

        foreach (GameObject item in autoSkillItem)
        {
            Destroy(item);
        }
        activeSkillItem.Clear();
        autoSkillItem.Clear();


        // A special skill entry is made only when the special skill has an id.
        if (spSkillRoot != null && sp_skill_info.sp_skill_id!=null)
        {
            GameObject Item = Instantiate(skillPrefab.gameObject);
            Item.transform.SetParent(spSkillRoot.transform, false);
            Item.transform.localScale = new Vector3(1f, 1f, 1f);
            Item.GetComponent<DeckSkillView>().Init();
            Item.GetComponent<DeckSkillView>().SetBattleDesc(sp_skill_info.skill_name,
                sp_skill_info.description);
            spSkillItem = Item;
        }

        // Active skills get an icon looked up by unit id and skill id; auto skills below get only
        // a name.
        if (battleSkillRoot != null && active_skill_list.Count !=0)
        {
            foreach (Entity.UnitEntity.ActiveSkillInfo item in active_skill_list)
            {
                GameObject Item = Instantiate(skillPrefab.gameObject);
                Item.transform.SetParent(battleSkillRoot.transform, false);
                Item.transform.localScale = new Vector3(1f, 1f, 1f);
                Item.GetComponent<DeckSkillView>().Init();
                Item.GetComponent<DeckSkillView>().SetBattleDesc(item.skill_name, item.description);
                Item.GetComponent<DeckSkillView>().SetIcon(unitInfo.unit_id,item.active_skill_id);
                activeSkillItem.Add(Item);
            }
        }

        if (supportSkillRoot != null && auto_skill_list.Count != 0)
        {
            foreach (Entity.UnitEntity.AutoSkillInfo item in auto_skill_list)
            {
                GameObject Item = Instantiate(skillPrefab.gameObject);
                Item.transform.SetParent(supportSkillRoot.transform, false);
                Item.transform.localScale = new Vector3(1f, 1f, 1f);
                Item.GetComponent<DeckSkillView>().Init();
                Item.GetComponent<DeckSkillView>().SetCommonDesc(item.skill_name);
                autoSkillItem.Add(Item);
            }
        }
        if (party_mark != null)
        {
            party_mark.gameObject.SetActive(assigned);
        }
        if (rarityTextImage != null)
        {
            // The sprite is picked by name from the rarity value, and the image is resized to the
            // sprite's texture rect so it shows at its native pixel size.
            rarityTextImage.sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "rare_" + _rarity);
            var spriteSize = new Vector2(rarityTextImage.sprite.textureRect.width, rarityTextImage.sprite.textureRect.height);
            rarityTextImage.rectTransform.sizeDelta = spriteSize;
        }
        if (attribute != null && !string.IsNullOrEmpty(_attribute_id))
        {
            attribute.sprite = Resources.GetSprite("MainTexture/Common/AttributeAtlas", "global_attribute_" + _attribute_id);
        }

        // The portrait is cleared and made opaque first, so a recycled row never keeps the
        // previous unit's picture or a leftover transparency.
        image.GetComponent<RawImage>().texture = null;
        image.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 1f);

        if (rarity != null)
        {
            int awake_rank = int.Parse(_awake_rank);
            rarity.sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "frame_rare_" + awake_rank);
        }

        if (attribute != null && !string.IsNullOrEmpty(_attribute_id))
        {
            attribute.sprite = Resources.GetSprite("MainTexture/Common/AttributeAtlas", "global_attribute_" + _attribute_id);
        }

        if (rarityFrame != null)
        {
            rarityFrame.sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "frame_" + _rarity);
        }

        if (image != null)
        {
            // The same path serves as both the load address and the cache key, so a cache hit only
            // happens for the same unit id and option.
            var imagePath = Manager.HttpManager.CreateContentsPath((int)FileLoadType.LOCAL, (int)FileType.Unit, _unit_id, ".png", _unit_id, option);
            // Cache hit: the texture is set at once and dimmed to half alpha for rows marked
            // transparent by LockParty.
            if(infinitScrollOwner != null && infinitScrollOwner.ContainsTextureCash("Unit", imagePath) == true)
            {
                image.GetComponent<RawImage>().texture = infinitScrollOwner.GetTextureCash("Unit", imagePath);
                if (transparent)
                {
                    image.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0.5f);
                }
            }
            else
            {
                // Cache miss: the load runs asynchronously, and its callback stores the loaded
                // texture in the owner's cache and applies the half-alpha dimming.
                Manager.HttpTextureManager httpTextureManager = new Manager.HttpTextureManager(this);
                httpTextureManager.LoadTexture((int)FileLoadType.LOCAL,
                                imagePath, image, true,
                                (arg0) =>
                                {
                                    if (infinitScrollOwner != null)
                                    {
                                        infinitScrollOwner.AddTextureCash("Unit", imagePath, image.GetComponent<RawImage>().texture);
                                    }
                                    if (transparent)
                                    {
                                        image.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0.5f);
                                    }
                                });
            }
        }

        // While a texture is still loading, the portrait is drawn fully transparent so an empty
        // white box does not show.
        if(image.GetComponent<RawImage>().texture == null)
        {
            image.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
        }

        // Comparison mode: each stat shows the added value and turns green when it beats the base.
        // For example, a base hp of "100" against an added "120" shows 120 in green. Exp also
        // turns green when the level rises, even if the exp value is lower.
        if (_unitInfoAdd != null)
        {
            var isColor = false;
            exp.text = _unitInfoAdd.exp;
            isColor = false;
            if (int.Parse(_exp) < int.Parse(_unitInfoAdd.exp) || int.Parse(_unit_lv) < int.Parse(_unitInfoAdd.unit_lv))
            {
                isColor = true;
            }
            SetColor(ref exp, isColor);

            exp_max.text = _unitInfoAdd.next_exp;

            unit_lv.text = _unitInfoAdd.unit_lv;
            isColor = false;
            if (int.Parse(_unit_lv) < int.Parse(_unitInfoAdd.unit_lv))
            {
                isColor = true;
            }
            SetColor(ref unit_lv, isColor);

            hp.text = _unitInfoAdd.hp;
            isColor = false;
            if (int.Parse(_hp) < int.Parse(_unitInfoAdd.hp))
            {
                isColor = true;
            }
            SetColor(ref hp, isColor);

            atk.text = _unitInfoAdd.atk;
            isColor = false;
            if (int.Parse(_atk) < int.Parse(_unitInfoAdd.atk))
            {
                isColor = true;
            }
            SetColor(ref atk, isColor);

            if (expSlider != null)
            {
                // Once SetuUnitInfoAdd zeroes next_exp at max level, this branch leaves the gauge
                // empty.
                if (int.Parse(_unitInfoAdd.next_exp) == 0)
                {
                    expSlider.value = 0f;
                }
                else
                {
                    // In comparison mode the gauge uses the added exp over the added next_exp; for
                    // example, 30 / 100 = 0.3.
                    expSlider.value = Mathf.Clamp(float.Parse(_unitInfoAdd.exp) / float.Parse(_unitInfoAdd.next_exp), 0f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// テキストの色変更
    /// </summary>
    /// <param name="textUi">テキスト</param>
    /// <param name="isChange">色変更フラグ</param>
    private void SetColor(ref Text textUi, bool isChange)
    {
        // Green marks a stat that would rise; white restores the normal colour so a reused row
        // does not keep an earlier tint.
        if (isChange)
        {
            textUi.color = new Color(0.45f, 1f, 0.45f);
        }
        else
        {
            textUi.color = new Color(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// パーティーロック処理
    /// </summary>
    /// <param name="visible">可視フラグ</param>
    /// <param name="interact">操作フラグ</param>
    public void LockParty(bool visible, bool interact)
    {
        // A row that cannot be toggled is also marked transparent, which dims its portrait on the
        // next Refresh.
        party_mark.gameObject.SetActive(visible);
        // The toggle can be pressed only when interact is true; transparent mirrors that, so only
        // non-interactable rows get dimmed.
        toggle.interactable = interact;
        transparent = !interact;
    }

    /// <summary>
    /// Refreshes on every activation, which is how views that were inactive during setUnitData show
    /// their data.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// ユニットデータのセット
    /// </summary>
    /// <param name="_unitInfo">ユニットデータ</param>
    public void setUnitData(Entity.UnitEntity.UnitInfo _unitInfo)
    {
        // setUnitData only stores data and marks the view initialized; callers must call Refresh,
        // or activate the object, to update the UI.
        unitInfo = _unitInfo;
        _unit_id = _unitInfo.unit_id;
        _unit_name = _unitInfo.unit_name;
        _unit_lv = _unitInfo.unit_lv;
        _max_lv = _unitInfo.max_lv;
        _rarity = _unitInfo.rarity;
        _attribute_id = _unitInfo.attribute_id;
        _attribute_name = _unitInfo.attribute_name;
        _style_type_name = _unitInfo.style_type_name;
        // Max HP uses the same hp value as current HP.
        _max_hp = _unitInfo.hp;//仕様変更によりアプリ内計算を廃止
        _hp = _unitInfo.hp;
        _atk = _unitInfo.atk;
        _agi = string.IsNullOrEmpty(_unitInfo.agi) == true ? "0" : _unitInfo.agi;
        _spd_name = _unitInfo.spd_name;
        _def = _unitInfo.def;
        _cri_rate = "0";
        _attack_count = "0";
        _skill_count = _unitInfo.skill_count;
        _exp = string.IsNullOrEmpty(_unitInfo.exp) == true ? "0" : _unitInfo.exp;
        _next_exp = string.IsNullOrEmpty(_unitInfo.next_exp) == true ? "0" : _unitInfo.next_exp;
        _story_text = _unitInfo.story_text;
        _weapon_type_name = _unitInfo.weapon_type_name;
        _awake_rank = _unitInfo.awake_rank;

        sp_skill_info = _unitInfo.sp_skill_info;
        active_skill_list = _unitInfo.active_skill_list;
        auto_skill_list = _unitInfo.auto_skill_list;

        // total_param is hp plus atk, used by the BP display; for example, "1200" and "300" give
        // 1500. If either is empty, the previous total_param is kept.
        if (!string.IsNullOrEmpty(_hp) && !string.IsNullOrEmpty(_atk))
        {
            total_param = int.Parse(_hp) + int.Parse(_atk);
        }

        initialized = true;
    }

    /// <summary>
    /// 加算用のデータのセット
    /// </summary>
    /// <param name="unitInfoAdd">Unit information add.</param>
    public void SetuUnitInfoAdd(Entity.UnitEntity.UnitInfo unitInfoAdd)
    {
        // The reference is stored without copying, so the max-level reset below changes the exp
        // and next_exp of the object that was passed in.
        _unitInfoAdd = unitInfoAdd;

        // At the level cap the added exp and next_exp become "0", so Refresh shows zero exp and an
        // empty gauge.
        if (IsMaxLevel())
        {
            _unitInfoAdd.exp = "0";
            _unitInfoAdd.next_exp = "0";
        }
    }

    /// <summary>
    /// 最大レベルかどうか
    /// </summary>
    /// <returns><c>true</c>, if max level was ised, <c>false</c> otherwise.</returns>
    public bool IsMaxLevel()
    {
        // Requires both setUnitData and SetuUnitInfoAdd to have run; an added level of 80 against
        // a max of "80" counts as max level.
        if (_unitInfoAdd.unit_lv != null && int.Parse(_unitInfoAdd.unit_lv) >= int.Parse(unitInfo.max_lv))
        {
            return true;
        }

        return false;
    }

    public void SetIconMaterial(Material mat)
    {
        // Only the first swap records the original, so several SetIconMaterial calls in a row
        // still restore the material the image started with.
        if(defaultMaterial == null)
        {
            defaultMaterial = image.GetComponent<RawImage>().material;
        }
        image.GetComponent<RawImage>().material = mat;
    }

    public void SetDefaultMaterial()
    {
        // Does nothing if no material has been swapped yet.
        if(defaultMaterial != null)
        {
            image.GetComponent<RawImage>().material = defaultMaterial;
        }
    }
}
