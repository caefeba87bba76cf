/*
 * Drives a unit-list filter and sort window by mirroring a set of UI toggles into a UnitListFilter
 * and saving it under a caller-supplied PlayerPrefs key. InitFilter must create the filter before
 * OpenWindow or Submit. OpenWindow clears everything, loads saved or default data, and pushes it
 * onto the toggles. Submit reads every toggle group back into the filter, closes the window,
 * saves, and then fires the caller's callback. Toggle positions map to string keys: rarity and
 * attribute use index+1, style type uses index+11, skill uses the bare index, and material uses
 * the toggle's object name.
 */
using Manager;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The sort direction held in the filter data's order: 0 is ascending, any other value descending.
/// </summary>
public enum OrderBy
{
    Ascending = 0,
}

/// <summary>
/// All toggle lists are wired in the inspector, and their order fixes the keys written to the
/// filter data.
/// </summary>
public class FilterController : MonoBehaviour
{
    /// <summary>
    /// The sort kinds held in the filter data's mode, in the order of the sort toggles.
    /// </summary>
    public enum FilterNoEnum
    {
        FILTER_LV = 0,
        FILTER_TOTAL,
        FILTER_ATK,
        FILTER_HIT,
        FILTER_RARITY,
        FILTER_AWAKE,
        FILTER_PERIOD,
        FILTER_ATTR,
    }

    [SerializeField] private GameObject visible = default;

    /// <summary>
    /// Entry i stands for rarity key i+1. Entries may be null and are skipped both when reading and
    /// when writing.
    /// </summary>
    [SerializeField] private List<Toggle> togglerRaityList = new List<Toggle>();
    [SerializeField] private List<Toggle> toggleAttributeList = new List<Toggle>();
    /// <summary>
    /// Entry i stands for style type key i+11, so the first toggle is key "11".
    /// </summary>
    [SerializeField] private List<Toggle> toggleTypeList = new List<Toggle>();

    /// <summary>
    /// Matched to filter keys by the toggle GameObject's name rather than by position.
    /// </summary>
    [SerializeField] private List<Toggle> toggleMaterialList = new List<Toggle>();
    [SerializeField] private List<Toggle> toggleSkillList = default;

    /// <summary>
    /// Treated as a radio group: the index of the toggle that is on is stored as the filter data's
    /// order.
    /// </summary>
    [SerializeField] private List<Toggle> toggleOrderList = new List<Toggle>();
    [SerializeField] private List<Toggle> toggleModeList = new List<Toggle>();

    [SerializeField] private GameObject sort = default;
    [SerializeField] private GameObject filter = default;
    [SerializeField] private CanvasGroup canvasGroupAttribute = default;

    /// <summary>
    /// Created on first open and cleared on every open, so only the latest callback fires on
    /// submit.
    /// </summary>
    private UnityEvent onSubmit;

    private UnitListFilter unitListFilter;
    /// <summary>
    /// True once InitFilter has run. The filter is kept across window openings.
    /// </summary>
    public bool IsInit { get => unitListFilter != null; }
    public UnitListFilter GetFilterData => unitListFilter;

    /// <summary>
    /// Remembered from OpenWindow so Submit saves under the same key it loaded from.
    /// </summary>
    private string playerPrefsKey;

    /// <summary>
    /// Idempotent, so a second call keeps the existing filter and its data.
    /// </summary>
    public void InitFilter()
    {
        if (unitListFilter == null)
        {
            unitListFilter = new UnitListFilter();
        }
    }

    /// <summary>
    /// 属性トグルの取得
    /// </summary>
    /// <param name="attributeType">属性ID</param>
    public Toggle GetAttributeToggle(int attributeType)
    {
        // Attribute IDs start at 1, so ID 1 maps to index 0.
        var id = attributeType - 1;
        return toggleAttributeList[id];
    }

    /// <summary>
    /// 属性選択欄の触れるかどうか
    /// </summary>
    public bool CanInteractAttribu { set => canvasGroupAttribute.interactable = value; }

    private void Start()
    {
        ActivePanelFilter();
    }

    /// <param name="playerPrefsKey">セーブデータを参照するキー</param>
    /// <param name="eventSubmit">送信時の処理</param>
    public void OpenWindow(string playerPrefsKey, UnityAction eventSubmit, UnitListFilter.Data defaultData = null)
    {
        visible.gameObject.SetActive(true);

        this.playerPrefsKey = playerPrefsKey;

        if (onSubmit == null)
        {
            onSubmit = new UnityEvent();
        }

        // Dropping earlier listeners keeps a reopened window from firing callbacks from previous
        // callers.
        onSubmit.RemoveAllListeners();
        onSubmit.AddListener(eventSubmit);
        // Clearing all keys and resetting order and mode first means Load starts from a blank
        // state rather than leftovers from a previous key.
        OnResetSetting();
        unitListFilter.Load(playerPrefsKey, defaultData);

        // Pushes the loaded values onto the toggles so the window shows the saved state.
        ApplySetting();
    }

    public void CloseWindow()
    {
        visible.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the filter if needed, so it can be called before the window was ever opened.
    /// </summary>
    public void ResetSave(string playerPrefsKey)
    {
        InitFilter();
        unitListFilter.ResetSave(playerPrefsKey);
    }

    /// <summary>
    /// 送信処理
    /// </summary>
    public void Submit()
    {
        // レアリティ
        foreach (var v in togglerRaityList.Select((v, i) => new { v, i }))
        {
            if (v.v != null)
            {
                unitListFilter.SetRarity((v.i + 1).ToString(), v.v.isOn);
            }
        }

        // 属性
        foreach (var v in toggleAttributeList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetAttribute((v.i + 1).ToString(), v.v.isOn);
        }

        // 種族
        foreach (var v in toggleTypeList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetStyleType((v.i + 11).ToString(), v.v.isOn);
        }

        // 素材
        foreach (var v in toggleMaterialList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetMaterialType(v.v.name, v.v.isOn);
        }

        // スキル
        foreach (var v in toggleSkillList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetSkill(v.i.ToString(), v.v.isOn);
        }

        // If several toggles are on, the last one in list order wins.
        foreach (var v in toggleOrderList.Select((v, i) => new { v, i }))
        {
            if (v.v.isOn)
            {
                unitListFilter.FilterData.order = v.i;
            }
        }

        foreach (var v in toggleModeList.Select((v, i) => new { v, i }))
        {
            if (v.v.isOn)
            {
                unitListFilter.FilterData.mode = v.i;
            }
        }

        // The window is closed and the data saved before the callback runs, so the callback sees
        // the submitted state.
        CloseWindow();
        unitListFilter.Save(playerPrefsKey);

        onSubmit.Invoke();
    }


    /// <summary>
    /// Plays the system sound, writes false for every filter key, resets order and mode, then
    /// refreshes the toggles through ApplySetting.
    /// </summary>
    public void OnResetSetting()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);


        // レアリティ
        foreach (var v in togglerRaityList.Select((v, i) => new { v, i }))
        {
            if (v.v != null)
            {
                unitListFilter.SetRarity((v.i + 1).ToString(), false);
            }
        }

        // 属性
        foreach (var v in toggleAttributeList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetAttribute((v.i + 1).ToString(), false);
        }

        // スキル
        foreach (var v in toggleSkillList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetSkill(v.i.ToString(), false);
        }

        // 種族
        foreach (var v in toggleTypeList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetStyleType((v.i + 11).ToString(), false); ;

        }

        // 素材
        foreach (var v in toggleMaterialList.Select((v, i) => new { v, i }))
        {
            unitListFilter.SetMaterialType(v.v.name, false);
        }

        // Order is set to 1 and mode to 0 only when at least one toggle in the group is currently
        // on.
        foreach (var v in toggleOrderList.Select((v, i) => new { v, i }))
        {
            if (v.v.isOn)
            {
                unitListFilter.FilterData.order = 1; //デフォルト
            }
        }

        foreach (var v in toggleModeList.Select((v, i) => new { v, i }))
        {
            if (v.v.isOn)
            {
                unitListFilter.FilterData.mode = 0;//デフォルト
            }
        }

        ApplySetting();
    }

    private void ResetCancel()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }

    public void ActivePanelSort()
    {
        sort.SetActive(true);
        filter.SetActive(false);
    }

    public void ActivePanelFilter()
    {
        sort.SetActive(false);
        filter.SetActive(true);
    }

    public void AllAttributeFlag(bool flag)
    {
        foreach (var atribute in toggleAttributeList)
        {
            if (atribute != null)
            {
                atribute.isOn = flag;
            }
        }
    }

    /// <summary>
    /// The reverse of Submit: it turns each stored key back into a toggle index and sets isOn.
    /// </summary>
    private void ApplySetting()
    {
        var filterDate = unitListFilter.FilterData;

        // レアリティ
        foreach (var v in filterDate.rarity)
        {
            Debug.Log("レアリティ:" + v.Key + " " + v.Value);

            // Rarity key "3" becomes index 2.
            var i = int.Parse(v.Key) - 1;
            if (togglerRaityList[i] != null)
            {
                togglerRaityList[i].isOn = v.Value;
            }
        }


        // 属性
        foreach (var v in filterDate.attribute_id)
        {
            var i = int.Parse(v.Key) - 1;
            toggleAttributeList[i].isOn = v.Value;
        }

        // 種族
        foreach (var v in filterDate.style_type_id)
        {
            // Style type key "12" becomes index 1.
            var i = int.Parse(v.Key) - 11;
            toggleTypeList[i].isOn = v.Value;
        }

        // Material and skill groups may be empty for some screens, and then they are skipped.
        if (toggleMaterialList.Count > 0)
        {
            // 素材
            foreach (var v in filterDate.material_type_id)
            {
                // Linear search by name. A key with no matching toggle is ignored.
                foreach (var toggle in toggleMaterialList)
                {
                    if (toggle.name == v.Key)
                    {
                        toggle.isOn = v.Value;
                        break;
                    }
                }
            }
        }

        if (toggleSkillList.Count > 0)
        {
            // スキル
            foreach (var v in filterDate.skill)
            {
                var i = 0;
                // Keys that do not parse as integers are skipped.
                if (int.TryParse(v.Key, out i))
                {
                    toggleSkillList[i].isOn = v.Value;
                }
            }
        }

        // 並び順
        var dropdownValue = unitListFilter.FilterData.order;
        // Exactly the toggle at the stored order index is turned on. With order 1, the second
        // toggle is on and all others are off.
        foreach (var v in toggleOrderList.Select((v, i) => new { v, i }))
        {
            if (v.i == dropdownValue)
            {
                v.v.isOn = true;
            }
            else
            {
                v.v.isOn = false;
            }
        }

        // 表示形態
        var viewmode = unitListFilter.FilterData.mode;
        // The same single-selection rule applies to mode. A mode value beyond the list leaves
        // every toggle off.
        foreach (var v in toggleModeList.Select((v, i) => new { v, i }))
        {
            if (v.i == viewmode)
            {
                v.v.isOn = true;
            }
            else
            {
                v.v.isOn = false;
            }
        }
    }

    /// <summary>
    /// Plays the same system cue as resetting, for use by UI buttons.
    /// </summary>
    public void PlaySystemSE()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
