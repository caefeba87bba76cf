/*
 * Drives a unit strengthening screen with two modes chosen by unitLimitToggle: level-up, which
 * feeds weapons as experience, and awakening, which spends listed materials. Refresh builds the
 * unit list for the current mode. Picking a unit stores it in
 * StrengthSceneManager.Instance.unit_info, which the later steps read back. The level path runs
 * through Refresh_Weapon and RefreshUnitView (which preview the gain), then StrengthUnit and
 * StrengthUnitCallback. The awake path runs through OpenAwakePage, AwakeUnit, AwakeUnitCallback
 * and AwakeComplete, and lastPlayVoiceId tracks which unit voice cue sheet is registered.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using uTools;
using Manager;
using Entity;
using static Entity.UnitEntity;
using static Entity.WeaponEntity;
using Spine.Unity;

public class StrengthSceneUnitController : MonoBehaviour
{
    [SerializeField]
    private GameObject unitToggles;
    [SerializeField]
    private GameObject memberDetail;
    [SerializeField]
    private UnitItemView unitView;
    [SerializeField]
    private UnitItemView unitView2;
    [SerializeField]
    private UnitItemView unitView3;
    [SerializeField]
    private GameObject unitPage;
    [SerializeField]
    private GameObject weaponPage;
    [SerializeField]
    private GameObject itemPage;
    [SerializeField]
    private AwakeViewController awakeController;
    [SerializeField]
    private AwakeWindowController awakeWindowController;
    [SerializeField]
    private AwakeEffectController awakeEffectController;
    [SerializeField]
    private GainDialogController gainConfirmWindow;
    [SerializeField]
    private ItemViewOnUpdateItem unitItemView;
    [SerializeField]
    private ItemViewOnUpdateItem unitMaterialItemView;
    [SerializeField]
    private Toggle unitLimitToggle;

    private const string            AwakeAnimation1     = "gradeup1";
    private const string            AwakeAnimation2     = "gradeup2";
    private const string            StrengthAnimation   = "animation";

    /// <summary>
    /// Set from the awake info's max_lv in AwakeUnit just before posting, then handed to the awake
    /// effect in AwakeUnitCallback; it holds "0" until the first awake.
    /// </summary>
    private string                  newAwakeLevelMax = "0";
    /// <summary>
    /// Unit id whose cue sheet is currently registered; empty means no sheet is registered, which
    /// RegisterVoice and OnDestroy both check.
    /// </summary>
    private string                  lastPlayVoiceId  = string.Empty;
    /// <summary>
    /// Clone of _awakeCharacterPrefab made on each awake callback; any earlier clone is destroyed
    /// first, so at most one exists.
    /// </summary>
    private GameObject              _awakeCharacter;
    private List<UnitItemView>      child           = new List<UnitItemView>();
    private List<WeaponItemView>    wchild          = new List<WeaponItemView>();
    [SerializeField]
    private GameObject              _awakeCharacterPrefab;
    [SerializeField]
    private GameObject              _textLimit;
    [SerializeField]
    private GameObject              _textAwake;
    
    /// <summary>
    /// Read from the material list's active toggles on every access, so each use reflects the
    /// selection at that moment.
    /// </summary>
    public  List<WeaponInfo>        SelectWeaponList{
                                        get{return unitMaterialItemView.GetActiveToggleWeaponInfo();}
                                    }

    private int                     autoSelectType      = 0;
    private int                     addExp              = 0;
    /// <summary>
    /// Computed by RefreshUnitView before the level-up request is sent, and read in
    /// StrengthUnitCallback to pick the voice cue and effect.
    /// </summary>
    private bool                    IsLevelUp           = false;

    public  int                     TotalAddExp{get{return addExp;}}
    /// <summary>
    /// Copied from the manager in OpenAwakePage; the awake steps use this field rather than the
    /// manager's current value.
    /// </summary>
    public  UnitInfo                unitInfo            = null;
    public  UserStrengthDto.AwakeInfo
                                    awakeInfo           = null;
    
    /// <summary>
    /// Returns the entry in ApiCommonDto.userStrengthInfo.unit_list whose unit_id matches the
    /// manager's selection, rather than the stored reference; null when nothing is selected or no
    /// id matches.
    /// </summary>
    public  UnitInfo NowSelectUnit
    {
        get
        {
            if (StrengthSceneManager.Instance.unit_info != null)
            {
                foreach (UnitInfo ui in ApiCommonDto.userStrengthInfo.unit_list)
                {
                    if (StrengthSceneManager.Instance.unit_info.unit_id == ui.unit_id)
                    {
                        return ui;
                    }
                }
            }
            return null;
        }
    }

    private void Start()
    {
        // Assigning endAction replaces any callback set earlier, so these two API completions
        // route back to this controller.
        UserUnitLvupApi.Instance.endAction      = StrengthUnitCallback;
        UserUnitAwakeApi.Instance.endAction     = AwakeUnitCallback;
    }

    //==================================================
    public void OpenView(bool value)
    {
        gameObject.SetActive(value);
        // Showing the view resets it to the unit list; hiding it leaves the page objects as they
        // were.
        if (value)
        {
            unitPage.gameObject.SetActive(true);
            weaponPage.gameObject.SetActive(false);
        }
    }

    public void OpenStrengthPage()
    {
        unitPage.SetActive(true);
        itemPage.SetActive(false);
        weaponPage.SetActive(false);
        Refresh();

        _textLimit.SetActive(true);
        _textAwake.SetActive(false);

        unitView.gameObject.SetActive(false);
    }

    public void OpenLimitPage()
    {
        unitPage.SetActive(true);
        itemPage.SetActive(false);
        weaponPage.SetActive(false);
        Refresh();

        _textLimit.SetActive(true);
        _textAwake.SetActive(false);

        unitView.gameObject.SetActive(false);

    }

    //==================================================
    // フィルタダイアログを開く
    public void OpenFilterDialog()
    {
        // Each mode uses its own filter key, and Refresh is passed as the callback.
        if (unitLimitToggle.isOn)
            UnitFilterController.Instance.Ctrl.OpenWindow("Strength_CharaAwake", Refresh, null);
        else
            UnitFilterController.Instance.Ctrl.OpenWindow("Strength_Chara", Refresh, null);
    }

    // ユニット一覧の更新
    public void RefreshRoot()
    {
        // The static tag is shared across item views, so the list is rebuilt here only when some
        // other code has changed the tag since the last root refresh.
        if(ItemViewOnUpdateItem.unitListTag == "UnitStrength_RefreshRoot" )
        {
            return;
        }

        Refresh();
        ItemViewOnUpdateItem.unitListTag = "UnitStrength_RefreshRoot";


    }

    public void Refresh()
    {
        List<UnitInfo> unitInfoList = null;
        // Same per-mode keys as OpenFilterDialog, so the list matches the filter the user edited.
        if(unitLimitToggle.isOn)
            unitInfoList = UnitFilterController.Instance.GetDataListSortAndFilter("Strength_CharaAwake", ApiCommonDto.userStrengthInfo.unit_list);
        else
            unitInfoList = UnitFilterController.Instance.GetDataListSortAndFilter("Strength_Chara", ApiCommonDto.userStrengthInfo.unit_list);
        ItemViewToggleStatusType toggleStatusType = UnitFilterController.Instance.GetToggleStatusType();

        unitItemView.ClearItemData();
        int count = 0;
        foreach (UnitInfo unit in unitInfoList)
        {
            // 強化ならレベルが、覚醒なら覚醒ランクがMAXなら、一覧に表示しないようにする
            if (unitLimitToggle.isOn)
            {
                if (unit.awake_rank == unit.max_awake_rank)
                    continue;
            }
            else
            {
                if (unit.unit_lv == unit.max_lv)
                    continue;
            }

            ItemViewOnUpdateItem.ItemData item = new ItemViewOnUpdateItem.ItemData();
            item.unitInfo = unit;
            item.toggleStatusType = toggleStatusType;
            // isOn is not checked: the toggle event records the unit as the manager's selection
            // and shows it in unitView.
            item.ToggleEvent = (bool isOn) =>
            {

                StrengthSceneManager.Instance.unit_info = unit;


                unitView.gameObject.SetActive(true);
                unitView.setUnitData(unit);
                unitView.Refresh();



            };

            // count advances only for units that are shown, so keys stay contiguous; five units
            // with two at max give keys 0 to 2.
            unitItemView.AddItemData(count, item);
            count++;
        }
        unitItemView.CreateList(ItemViewOnUpdateItem.Type.Unit, 5, 1, string.Empty);
    }

    //==================================================
    public void OpenSelectWeapon()
    {
        // The active toggle's name decides the page: "lv" goes to weapon materials and "limit" to
        // awakening. With no active toggle the method returns without playing the system sound.
        var unitToggle = unitToggles.GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
        if (unitToggle == null)
            return;

        if (unitToggle.name == "lv")
        {
            OpenWeaponPage();
        }
        else
        if (unitToggle.name == "limit")
        {
            Debug.Log( "OpenSelectWeapon() > OpenAwakePage()"  );
            OpenAwakePage();
        }
        CriSoundManager.Instance.PlayCue(CriCueKind.SEAndVoice, "CS-SE-System", 102);
    }

    private void OpenWeaponPage()
    {
        // Needs a selected unit, since unit_info is dereferenced directly.
        UserUnitLvupInfoApi.Instance.PostData(StrengthSceneManager.Instance.unit_info.unit_id);

    }

    // フィルタダイアログを開く
    public void OpenFilterDialog_Weapon()
    {
        WeaponFilterController.Instance.Ctrl.OpenWindow("Strength_CharaMat", Refresh_Weapon, null);
    }

    //二重選択するとずれるのをなかったことに
    public void Refresh_Weapon()
    {
        // Switches from the unit list to the material list before rebuilding it.
        unitPage.SetActive(false);
        weaponPage.SetActive(true);

        List<WeaponInfo> weaponInfoList = WeaponFilterController.Instance.GetDataListSortAndFilter("Strength_CharaMat", ApiCommonDto.userStrengthInfo.weapon_list, null);
        ItemViewToggleStatusType toggleStatusType = WeaponFilterController.Instance.GetToggleStatusType();

        unitMaterialItemView.ClearItemData();
        int count = 0;
        // Weapons that are in a deck, locked, or of the support type are left out of the material
        // list.
        foreach (WeaponInfo weapon in weaponInfoList)
        {
            // デッキ使用武器は表示しない
            if (weapon.deck_type_id != 0)
                continue;
            // ロックされていたら表示しない
            if (weapon.lock_flag == "1")
                continue;

            // 援軍支援表示しない
            if (weapon.weapon_type_id == "99" || weapon.weapon_type_id == "99")
                continue;

            ItemViewOnUpdateItem.ItemData item = new ItemViewOnUpdateItem.ItemData();
            item.weaponInfo = weapon;
            item.toggleStatusType = toggleStatusType;
            item.RefreshEvent = (ItemViewOnUpdateItem.ItemData setItem) => 
            {
                return;

            };
            item.ToggleEvent = (bool isOn) =>
            {
                // 素材が満員の場合、素材をセットできないようにする
                if (isOn && unitView2.IsMaxLevel())
                {
                    // When unitView2 reports max level, switching a material on shows a popup and
                    // turns the toggle back off. Any other change, on or off, recomputes the
                    // preview.
                    CommonLoading.Instance.SystemPopup("確認", "最大レベルに達しています", CallbackError, null, true, "OK", "キャンセル");
                    item.SetToggleFlag(false);
                }
                else
                    RefreshUnitView();
                
            };
            
            unitMaterialItemView.AddItemData(count, item);
            count++;
        }
        unitMaterialItemView.CreateList(ItemViewOnUpdateItem.Type.Weapon, 5, 20, ApiCommonDto.userStrengthInfo.user_info.max_weapon);
        // The preview is rebuilt once after the list so it matches whatever selection remains.
        RefreshUnitView();
    }

    /// <summary>
    /// Finds the selected unit in the shared list and sums the experience of the selected weapons.
    /// It then asks StrengthParam for the resulting stats and shows them on unitView2 as the added
    /// values.
    /// </summary>
    private void RefreshUnitView()
    {
        IsLevelUp = false;
        UnitInfo nowUnit = null;
        foreach (UnitInfo unit in ApiCommonDto.userStrengthInfo.unit_list)
        {
            if (StrengthSceneManager.Instance.unit_info.unit_id == unit.unit_id)
            {
                nowUnit = unit;
                break;
            }
        }


        // With no match, it returns with IsLevelUp already false and addExp left at its previous
        // value.
        if(nowUnit == null)
        {
            return;
        }

        unitView2.setUnitData(nowUnit);

        // 加算する経験値の合計を計算
        addExp = 0;
        // Two selected weapons worth 100 and 250 give addExp 350.
        foreach (WeaponInfo weapon in SelectWeaponList)
        {
            addExp += StrengthParam.CalcWeaponExp(weapon);
        }
        // 選択されている武器を使って加算後のパラメータを計算
        StrengthParam param = StrengthParam.CalcUnitStrengthParamAddExp(nowUnit, addExp);

        // Only the predicted fields are filled; the object is used only as the "after" side of
        // unitView2.
        UnitInfo dammyUnit = new UnitInfo();
        dammyUnit.exp = param.exp;
        dammyUnit.unit_lv = param.lv;
        dammyUnit.next_exp = param.nextExp;
        dammyUnit.atk = param.atk;
        dammyUnit.hp = param.hp;

        unitView2.SetuUnitInfoAdd(dammyUnit);
        unitView2.Refresh();

        // Levels are strings, so they are parsed before comparing; current "10" against predicted
        // "12" sets IsLevelUp.
        if(int.Parse(nowUnit.unit_lv) < int.Parse(dammyUnit.unit_lv))
        {
            IsLevelUp = true;
        }
    }

    public void OpenGainConfirmWindow()
    {
        // An empty selection shows a popup and stops before any voice is registered.
        if (SelectWeaponList.Count == 0)
        {
            CommonLoading.Instance.SystemPopup("確認", "強化素材を選択してください", CallbackError, null, true, "OK", "キャンセル");
            return;
        }
        // Registering here readies the cue sheet that PlayVoice uses after the level-up response.
        RegisterVoice(StrengthSceneManager.Instance.unit_info.unit_id);
        gainConfirmWindow.OpenGainDialog(SelectWeaponList);

    }

    // 覚醒ページに移動
    private void OpenAwakePage()
    {
        // Swaps to the item page, then copies the selection into unitInfo for the awake steps.
        unitPage.SetActive(false);
        itemPage.SetActive(true);
        awakeController.OpenUnitAwakePage();

        unitInfo = StrengthSceneManager.Instance.unit_info;

        unitView3.setUnitData(StrengthSceneManager.Instance.unit_info);
        unitView3.Refresh();

        // ボイスを準備
        RegisterVoice(StrengthSceneManager.Instance.unit_info.unit_id);


        

    }

    /// <summary>
    /// Clears every material toggle, then walks ItemDataDic in its enumeration order. It selects
    /// items that StrengthAutoSelect accepts and stops at 20 active toggles, or once the predicted
    /// level reaches max_lv. With max_lv "50" and the third accepted weapon bringing param.lv to
    /// 50, the loop ends with three selected.
    /// </summary>
    public  void    AutoSelectWeapon()
    {
        unitMaterialItemView.SetAllToggleFlag(false);

        // 選択我が選択可能最大レベルになるまで自動的に素材を選択する

        // ユーザー情報取得
        UnitInfo nowUnit = null;
        foreach (UnitInfo unit in ApiCommonDto.userStrengthInfo.unit_list)
        {
            if (StrengthSceneManager.Instance.unit_info.unit_id == unit.unit_id)
            {
                nowUnit = unit;
                break;
            }
        }

        int selectExp = 0;
        foreach(KeyValuePair<int, ItemViewOnUpdateItem.ItemData> item in unitMaterialItemView.ItemDataDic)
        {
            if (unitMaterialItemView.GetActiveToggleCount() >= 20)
                break;

            if(SingletonMonoBehaviourFast<StrengthAutoSelect>.Instance.CheckAutoSelect(item.Value.weaponInfo))
            {
                selectExp       += StrengthParam.CalcWeaponExp(item.Value.weaponInfo);
                // The running total selectExp is used, so each prediction includes every weapon
                // chosen so far.
                StrengthParam param = StrengthParam.CalcUnitStrengthParamAddExp(nowUnit, selectExp);
                item.Value.SetToggleFlag(true);
                if(int.Parse(param.lv) >= int.Parse(nowUnit.max_lv))
                    break;
            }

            
        }

        // 素材が一つでも選択されていたら、経験値獲得確認ダイアログを開く
        if(SelectWeaponList.Count > 0)
        {
            // Recomputes the preview and IsLevelUp for the new selection before the confirm dialog
            // opens.
            RefreshUnitView();
            OpenGainConfirmWindow();
        }
        else
        {
            CommonLoading.Instance.SystemPopup("確認", "条件に合う強化素材がありません", CallbackError, null, true, "OK", "キャンセル");
        }

    }
    public  void    SetAutoSelectType(int param)
    {
        autoSelectType = param;
    }

    // 強化02
    public void StrengthUnit()
    {
        // Does nothing without a selected unit.
        if(StrengthSceneManager.Instance.unit_info == null)
        {
            return;
        }
        UserUnitLvupApi.Instance.PostData(
            StrengthSceneManager.Instance.unit_info.unit_id,
            SelectWeaponList,
            "0");
        
    }

    /// <summary>
    /// The b argument is not read. The voice cue is 3 on a level-up and 4 otherwise, based on
    /// IsLevelUp from the last preview; the toggles are then cleared and the preview reset.
    /// </summary>
    public void StrengthUnitCallback(bool b)
    {
        if(IsLevelUp)PlayVoice(3);
        else PlayVoice(4);

        awakeEffectController.StartStrength(IsLevelUp, StrengthSpineCallback);

        unitMaterialItemView.SetAllToggleFlag(false);
        RefreshUnitView();

    }
    public void StrengthSpineCallback( bool value )
    {
        // Runs once the strength effect reports back, rebuilding the material list from
        // ApiCommonDto's weapon list.
        Refresh_Weapon();
    }

    // 覚醒01
    public  void    OpenUnitAwakeConfirmWindow()
    {
        // Opens the dialog for unitInfo as set by OpenAwakePage.
        awakeWindowController.OpenUnitAwakeDialog( unitInfo );
    }

    // 覚醒02
    public void AwakeUnit()
    {
        // For each required material, up to item_count weapons are picked whose weapon_id matches
        // and that are not in a deck. The Contains check stops a weapon from counting twice. With
        // item_count "2" and three matches, the first two are taken and the third is skipped.
        List<WeaponInfo>    setWeapons  = new List<WeaponInfo>();

        foreach (UserStrengthDto.MaterialList material in ApiCommonDto.unitAwakeInfo.unit_awake_info.material_list)
        {
            int setIndex    = 0;
            var maxValue    = int.Parse(material.item_count);

            foreach (WeaponInfo weapon in ApiCommonDto.userStrengthInfo.weapon_list)
            {
                // Once the quota is met, the inner loop keeps running but skips every remaining
                // weapon.
                if (setIndex >= maxValue)
                    continue;

                // デッキ使用武器は表示しない
                if (weapon.deck_type_id != 0)
                    continue;

                if (weapon.weapon_id == material.weapon_id && !setWeapons.Contains(weapon))
                {
                    setWeapons.Add(weapon);

                    ++setIndex;

                    continue;
                }
            }
        }
        // Saved before posting so the callback can pass the new level cap to the awake effect.
        newAwakeLevelMax        = ApiCommonDto.unitAwakeInfo.unit_awake_info.max_lv;

        UserUnitAwakeApi.Instance.PostData(unitInfo.unit_id, setWeapons);
    }

    // 覚醒03
    public  void AwakeUnitCallback(bool b)
    {
        // 新しく追加した画像をAssetBundleから取得して登録する
        // Gradeアップアニメーション開始

        string file_path = HttpManager.CreateContentsPath(0, 10, unitInfo.unit_id, ".png", unitInfo.unit_id, "_l");
        HttpTextureManager manager = new HttpTextureManager(this);
        // The texture loads asynchronously; everything below runs in the load callback.
        manager.LoadRawTexture(0, file_path, (Texture2D t2d) =>
        {
            t2d.name = unitInfo.unit_id;

            if (_awakeCharacter != null)
            {
                Destroy (_awakeCharacter.gameObject);
                _awakeCharacter = null;
            }
            _awakeCharacter = Instantiate (_awakeCharacterPrefab);
            // Parent and anchored position come from the prefab, so the clone appears where the
            // prefab sits.
            _awakeCharacter.transform.SetParent(_awakeCharacterPrefab.transform.parent);
            _awakeCharacter.GetComponent<RectTransform>().anchoredPosition 
                = _awakeCharacterPrefab.GetComponent<RectTransform>().anchoredPosition;

            string filePath = HttpManager.CreateContentsPath(0, 10, unitInfo.unit_id, ".aba", unitInfo.unit_id, "_main");

            AssetBundle assetBundle     = Resources.LoadAssetBundle( filePath );
            // If the bundle fails to load, a data error popup is shown and the awake effect never
            // starts, so AwakeComplete is not reached.
            if ( assetBundle == null ) {
                Debug.LogError("AssetBundle not found.");
                CommonLoading.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル");
                return;
            }
            SkeletonDataAsset skeletonDataAsset = assetBundle.LoadAsset<SkeletonDataAsset>(unitInfo.unit_id + "_main_SkeletonData" );

            SkeletonGraphic skeltonObj          = _awakeCharacter.GetComponent<SkeletonGraphic>();
            // The component is disabled while its data asset and looping "wait" start animation
            // are set, then enabled again so they take effect.
            skeltonObj.enabled                  = false;
            skeltonObj.skeletonDataAsset        = skeletonDataAsset;
            skeltonObj.startingLoop             = true;
            skeltonObj.startingAnimation        = "wait";
            skeltonObj.gameObject.SetActive(true);
            skeltonObj.enabled                  = true;

            // Enabling the scale and alpha tweens starts the character's entry animation.
            skeltonObj.gameObject
            .GetComponent<uTweenScale>()        .enabled    = true;

            _awakeCharacter
            .GetComponent<uTweenAlpha>()        .enabled    = true;

            // AwakeComplete is passed as the completion callback for the awake effect.
            awakeEffectController.StartAwake(_awakeCharacter, newAwakeLevelMax, AwakeComplete);

            awakeEffectController.TextureFileData(unitInfo.unit_id, FileType.Unit, "_m");
        });
        
    }

    // 覚醒04
    private void AwakeComplete(bool value)
    {
        // 覚醒限界を突破していれば、強化ページへ画面遷移
        if (ApiCommonDto.unitAwakeInfo.unit_awake_info.max_lv == string.Empty)
        {
            unitPage.gameObject.SetActive(true);
            itemPage.gameObject.SetActive(false);
        }
        else
        {
            //強化画面へ戻さなくて良い判定
            Debug.Log( "AwakeComplete(bool value) > OpenAwakePage()"  );

            OpenAwakePage();
        }
    }

    //==================================================
    public void OpenDetail()
    {
        // Detail reads the manager's CurrentUnitInfo rather than unit_info.
        memberDetail.GetComponent<DetailControl>().ActiveParameter(StrengthSceneManager.Instance.CurrentUnitInfo);
    }

    //==================================================
    public void OpenAutoSelect()
    {
        // AutoSelectWeapon is passed as the window's callback.
        StrengthAutoSelect.Instance.OpenWindow(AutoSelectWeapon, true);
    }

    public void CallbackError()
    {
        // Plays the same system cue, 102, as OpenSelectWeapon.
        CriSoundManager.Instance.PlayCue(CriCueKind.SEAndVoice, "CS-SE-System", 102);
    }
    /// <summary>
    /// Sheet names are "CS-SE-Unit" plus the unit id. Switching from unit A to unit B removes A's
    /// sheet and registers B's, while the same id again does nothing.
    /// </summary>
    public void RegisterVoice( string voiceId )
    {
        if (lastPlayVoiceId != voiceId) {
            if (lastPlayVoiceId != string.Empty) {
                string removeVoiceCueId = "CS-SE-Unit" + lastPlayVoiceId;
                CriSoundManager.Instance.RemoveCueSheet( removeVoiceCueId );
            }

            lastPlayVoiceId = voiceId;
            string registerVoiceCueId = "CS-SE-Unit" + lastPlayVoiceId;
            CriSoundManager.Instance.RegisterCueSheet( registerVoiceCueId );
        }
    }
    public void PlayVoice( int cueId )
    {
        // Plays from whichever sheet RegisterVoice last set; if none was registered, the name is
        // just the prefix.
        string playVoiceCueId = "CS-SE-Unit" + lastPlayVoiceId;
        CriSoundManager.Instance.PlayCue(CriCueKind.Voice, playVoiceCueId, cueId);
    }

    public void OnDestroy() {
        // Releases the registered cue sheet when the controller is destroyed.
        if (lastPlayVoiceId != string.Empty) {
            string removeVoiceCueId = "CS-SE-Unit" + lastPlayVoiceId;
            CriSoundManager.Instance.RemoveCueSheet( removeVoiceCueId );
        }
    }
}
