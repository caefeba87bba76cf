/*
 * Holds the unit list's filter and sort settings in a serializable Data object and stores them as
 * JSON in PlayerPrefs under a key the caller chooses. Load replaces the data from that key or from
 * defaults, and the Set methods add or overwrite single on/off entries. Save and ResetSave write
 * the data back. The last key passed to Load is kept in a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using UnityEngine;

/// <summary>
/// ユニットキャラクターのリストをフィルタリングするクラス
/// </summary>
public class UnitListFilter
{
    [Serializable]
    public class Data
    {
        public int mode = 0;
        //全ステータス表示がデフォルトとしてここを設定
        public int statusToggle = 0;

        /// <summary>
        /// Each dictionary maps an option key to on or off; a key is present only after a Set
        /// method wrote it or the JSON loaded it.
        /// </summary>
        public Dictionary<string,bool> rarity = new Dictionary<string, bool>();
        public Dictionary<string, bool> attribute_id = new Dictionary<string, bool>();
        public Dictionary<string, bool> style_type_id = new Dictionary<string, bool>();

        public Dictionary<string, bool> material_type_id = new Dictionary<string, bool>();
        public Dictionary<string, bool> skill = new Dictionary<string, bool>();
        //ソートの種類
        //0:日付
        //1:レベル
        //2:レア度
        public int order = 1;
    }

    /// <summary>
    /// Load and ResetSave replace this whole object, so references taken earlier from FilterData
    /// keep pointing to the old one.
    /// </summary>
    protected Data data = new Data();
    public Data FilterData
    {
        get { return data; }
    }

    /// <summary>
    /// Being static, it is shared by every instance; only Load sets it, and Save and ResetSave
    /// leave it alone.
    /// </summary>
    private static string currentPlayerPrefsKey = string.Empty;

    /// <summary>
    /// PlayerPrefsで保存しているキーを取得
    /// </summary>
    public static string CurrentPlayerPrefsKey
    {
        get { return currentPlayerPrefsKey; }
    }

    /// <summary>
    /// レアリティのオンオフ
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetRarity(string key, bool value)
    {
        // Adds the key the first time and overwrites it afterwards; the other Set methods follow
        // the same pattern on their own dictionary.
        if (!data.rarity.ContainsKey(key))
        {
            data.rarity.Add(key, value);
            return;
        }
        data.rarity[key] = value;
    }

    /// <summary>
    /// 属性のオンオフ
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetAttribute(string key, bool value)
    {
        if (!data.attribute_id.ContainsKey(key))
        {
            data.attribute_id.Add(key, value);
            return;
        }
        data.attribute_id[key] = value;
    }

    /// <summary>
    /// 一個前のユニット属性のオンオフ
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetStyleType(string key, bool value)
    {
        if (!data.style_type_id.ContainsKey(key))
        {
            data.style_type_id.Add(key, value);
            return;
        }
        data.style_type_id[key] = value;
    }

    public void SetMaterialType(string key, bool value)
    {
        if (!data.material_type_id.ContainsKey(key))
        {
            data.material_type_id.Add(key, value);
            return;
        }
        data.material_type_id[key] = value;
    }

    public void SetSkill(string key, bool value)
    {
        if (!data.skill.ContainsKey(key))
        {
            data.skill.Add(key, value);
            return;
        }
        data.skill[key] = value;
    }

    public void Load(string playerPrefsKey, Data defaultData = null)
    {
        currentPlayerPrefsKey = playerPrefsKey;
        data = null;
        string unitListFilterState = PlayerPrefs.GetString(playerPrefsKey, string.Empty);
        // A missing key and a stored empty string are treated alike; defaultData is used by
        // reference, so later Set calls change the caller's object.
        if (unitListFilterState == string.Empty) {
            if (defaultData != null) {
                data = defaultData;
            } else {
                data = new Data();
            }
        } else {
            data = JsonMapper.ToObject<Data>(unitListFilterState);
        }
        Debug.Log("Filter Load:" + playerPrefsKey);
    }

    public void Save(string playerPrefsKey)
    {
        string unitListFilterState = JsonMapper.ToJson(data);
        PlayerPrefs.SetString(playerPrefsKey, unitListFilterState);
        // PlayerPrefs.Save writes to disk right away instead of waiting for the application to
        // quit.
        PlayerPrefs.Save();
        Debug.Log("Filter Save:" + playerPrefsKey);
    }

    /// <summary>
    /// リセット
    /// </summary>
    /// <param name="playerPrefsKey"></param>
    public void ResetSave(string playerPrefsKey){
        // The fresh defaults are mode 0, statusToggle 0, order 1 and empty dictionaries; any
        // defaultData given to Load is not used here.
        data = new Data();
        Debug.Log("ResetSave");
        Save(playerPrefsKey);
    }
    /// <summary>
    /// Returns true when no entry is on, including for an empty dictionary; for example, {"1":
    /// false, "2": true} gives false.
    /// </summary>
    public static bool CheckAllOff(Dictionary<string, bool> valueList)
    {
        foreach (var keyValue in valueList)
        {
            if (keyValue.Value)
            {
                return false;
            }
        }
        return true;
    }
}
