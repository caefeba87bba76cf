/*
 * Drives the party formation screen: it holds the selected party, unit slot, weapon storage and
 * weapon slot, edits the deck lists kept in ApiCommonDto.userDeckInfo and posts each change
 * through the unit and weapon edit APIs. The Select methods store choices that SetUnit, EjectUnit,
 * SetWeapon and EjectWeapon read later, so they must be called first. Each API reports back
 * through an endAction delegate that this class rebinds per operation, and the two success flags
 * decide whether a success callback switches panels or shows the finish window. Auto formation
 * chains a unit post, a weapon post and a finish step that restores the default unit and
 * single-weapon callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity;
using Manager;

/// <summary>
/// Scene singleton; DeckView and the list controllers reach it through DeckSceneManager.Instance.
/// </summary>
public class DeckSceneManager : SingletonMonoBehaviourFast<DeckSceneManager>
{
    //--------------------------------------
    // Setting
    //--------------------------------------

    // 編成ウインドウ表示パネル
    [SerializeField] private GameObject deckViewFormation;

    // 編成ウインドウ表示切り替え時にアクティブ(所持キャラクター一覧)
    [SerializeField] private GameObject deckViewMemberSelect;

    // 編成ウインドウ表示切り替え時にアクティブ(キャラクター詳細)
    [SerializeField] private GameObject deckViewMemberDetail;

    // ユニット一覧用コントローラー
    [SerializeField] private UnitListController unitListController;

    // 武器一覧用コントローラー
    [SerializeField] private WeaponListController weaponListController;

    // デッキ編成状態表示用コントローラー
    [SerializeField] private DeckView deckViewController;

    //デッキ武器編成用コントローラー
    [SerializeField] private DeckWeaponView deckWeaponViewController;

    // パーティ番号表示
    [SerializeField] private UnityEngine.UI.Text partyNumText;

    // ユニットセット完了ウィンドウ(2016.01/21)
    [SerializeField] private GameObject unitSetFinishWindow;

    // 武器データセット完了ウィンドウ(2016.02/07)
    [SerializeField] private GameObject weaponSetFinishWindow;

    // 武器詳細ウィンドウ用変更後プラスカラー
    [SerializeField] private Color plusColor;

    // 武器詳細ウィンドウ用変更後マイナスカラー
    [SerializeField] private Color minusColor;

    // 武器詳細ウィンドウ用変更後HPテキスト
    [SerializeField] private Text WeaponWindowHpText;

    // 武器詳細ウィンドウ用変更後Atkテキスト
    [SerializeField] private Text WeaponWindowAtkText;

    /// <summary>
    /// Values are set explicitly, so an int rarity code of 2, 3 or 4 casts straight onto these
    /// names.
    /// </summary>
    public enum Rarity
    {
        R = 2,
        SR = 3,
        SSR = 4,
    }


    // Tutorial
    [SerializeField] DeckPageController firstPage;
    /// <summary>
    /// Instantiated under tutorialParent in Start while the tutorial_party preference is still 0.
    /// </summary>
    [SerializeField] GameObject tutorialPrefab;
    [SerializeField] GameObject tutorialParent;

    //--------------------------------------
    // Model
    //--------------------------------------

    //! デッキ番号、デッキ内所持キャラ番号。(0始まりなのでデータ出力を意味しない)
    //! @{
    /// <summary>
    /// 現在選択しているデッキタブ（パーティタブ）のインデックス
    /// 0始まり
    /// </summary>
    public int deckIndex = 0;
    /// <summary>
    /// 選択デッキ内のユニット番号
    /// </summary>
    [SerializeField] private int unitSlot = 0;
    /// <summary>
    /// Owned unit id chosen in the unit list by SelectUnit; SetUnit and EjectUnit match it against
    /// unit_id in the owned unit list.
    /// </summary>
    [SerializeField] private string unit_id;
    /// <summary>
    /// 選択デッキ内の武器番号
    /// </summary>
    private int weaponSlot = 0;
    /// <summary>
    /// 選択デッキ内の武器庫番号
    /// </summary>
    private int weaponDeckId = 0;
    /// <summary>
    /// Set by SelectWeapon and matched by SetWeapon against each owned weapon's user_weapon_id.
    /// </summary>
    public string user_weapon_id;
    //! @}

    //通信用データ
    private WeaponEntity.WeaponInfo _weapon = null;
    /// <summary>
    /// Set by SetUnit and never cleared here, so once set, every later successful
    /// UnitDeckUpdateCallback also returns from the member list to the formation panel.
    /// </summary>
    private bool openUnitSuccessDialog = false;
    /// <summary>
    /// Set by SetWeapon and cleared by the next successful weapon callback, so the finish window
    /// opens once per SetWeapon.
    /// </summary>
    private bool openWeaponSuccessDialog = false;

    /// <summary>
    /// Assigned by AutoFormation and read by AutoFormationUnit and AutoFormationWeapon, the later
    /// steps of the chain.
    /// </summary>
    public DeckEntity.DeckInfo sendDeck;

    public List<Sprite> attributeTexture = new List<Sprite>();

    private int autoFormationStepCount = 0;

    [SerializeField]
    public DeckEntity.DeckInfo currentDeck
    {
        // Read from ApiCommonDto on every access, so deckIndex must be within deck_list. Changing
        // its lists, for example with unit_list.Add, changes the shared lists held in
        // ApiCommonDto.
        get { return ApiCommonDto.userDeckInfo.deck_list[deckIndex]; }
    }

    public int SelectUnitSlotIndex
    {
        get { return unitSlot; }
    }

    /// <summary>
    /// Same value as deckIndex, the 0-based party index.
    /// </summary>
    public int UnitDeckId
    {
        get { return deckIndex; }
    }
    public int WeaponDeckId
    {
        get { return weaponDeckId; }
    }

    public UnitListController UnitListController
    {
        get { return unitListController; }
    }

    public WeaponListController WeaponListController
    {
        get { return weaponListController; }
    }

    //==================================================
    // UnityEvent
    //==================================================

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        GameObjectManager.Instance.CreateGameObject();
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.Cuesheets.CS_BGM_BASE, "CS-BGM-Base", 1002);

        // A null userDeckInfo means the deck data failed to load; the else branch shows an error
        // popup instead of building the screen.
        if (ApiCommonDto.userDeckInfo != null)
        {
            // バッジ表示の更新
            GlobalMenu.Instance.SetBadge();

            // ヘッダー初期化。
            CommonHeader.Instance.CreateHeader(ApiCommonDto.userDeckInfo.user_info);

            // Default callbacks. SetUnit, EjectAllUnit, SetWeapon, EjectAllWeapon and auto
            // formation rebind these delegates, and AutoFormationFinishCallback restores the unit
            // and single-weapon ones.
            UserDeckUnitEditApi.Instance.endAction = new Action<bool>(UnitDeckUpdateCallback);
            UserDeckWeaponEditApi.Instance.endAction = new Action<bool>(WeaponDeckUpdateCallback);
            UserDeckWeaponEditAllApi.Instance.endAction = new Action<bool>(WeaponDeckUpdateCallback);

            //デッキの初期値決定
            deckIndex = string.IsNullOrEmpty(ApiCommonDto._deckId) ? 0 : int.Parse(ApiCommonDto._deckId) - 1;

            // _deckId is 1-based, so "1" gives index 0; "0" gives -1, which is clamped to 0 here.
            // int.Parse throws on a non-numeric id.
            if (deckIndex < 0)
            {
                deckIndex = 0;
            }

            firstPage.gameObject.SetActive(true);

            //Refreshの前に、GameObjectをアクティブにしないとエラーでる
            Refresh();

            // With no saved key the default 0 applies, so the tutorial prefab is created on every
            // visit until something stores a nonzero value.
            bool isTutorial = PlayerPrefs.GetInt("tutorial_party", 0) == 0;
            if (isTutorial)
            {
                GameObject tutorial = Instantiate(tutorialPrefab);
                // worldPositionStays false keeps the prefab's own local layout under the new
                // parent, and the scale is forced back to 1.
                tutorial.transform.SetParent(tutorialParent.transform, false);
                tutorial.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else
        {
            // ApiCommonDto.DataLoadError is passed to the popup as its handler.
            CommonLoading.Instance.SystemPopup("データ取得エラー",
                "データの取得に失敗しました\n\n" +
                "通信状態をご確認の上\n" +
                "再度お試しください", ApiCommonDto.DataLoadError);
        }
    }

    //==================================================
    // EventF
    //==================================================

    /// <summary>
    /// パーティ切り替え後の更新
    /// </summary>
    /// <param name="_i"></param>
    public void CurrentDeckChange(int _i)
    {
        // Any step past the end goes to 0 and any negative index goes to the last party. With 3
        // parties, +1 from index 2 gives 0 and -1 from 0 gives 2, but +5 from 0 also gives 0.
        this.deckIndex += _i;

        if (this.deckIndex >= ApiCommonDto.userDeckInfo.deck_list.Count)
        {
            this.deckIndex = 0;
        }
        else if (this.deckIndex < 0)
        {
            this.deckIndex = ApiCommonDto.userDeckInfo.deck_list.Count - 1;
        }

        // Stored back as a 1-based string so Start reopens this party next time.
        ApiCommonDto._deckId = (deckIndex + 1).ToString();

        // 表示を更新
        Refresh();
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    public void Refresh()
    {
        // The label is 1-based, while deckIndex is 0-based.
        this.partyNumText.text = (1 + deckIndex).ToString();
        this.deckViewController.Refresh();
        this.deckWeaponViewController.Refresh();
    }

    public void UpdateUnitView()
    {
        this.deckViewController.Refresh();
    }
    public void UpdateWeaponView()
    {
        this.deckWeaponViewController.Refresh();
    }

    /// <summary>
    /// デッキ武器コントローラー取得用
    /// </summary>
    /// <returns></returns>
    public List<WeaponEntity.WeaponInfo> GetCurrentWeaponDeck()
    {
        // Weapons of the storage chosen with SelectWeaponDeck in the current party; weaponDeckId
        // must be within weapon_deck_list.
        return this.currentDeck.weapon_deck_list[weaponDeckId].weapon_list;
    }

    /// <summary>
    /// 選択デッキ内のユニット番号の設定
    /// </summary>
    /// <param name="_i"></param>
    public void SelectUnitSlot(int _i)
    {
        // Only the slot is stored here; SetUnit later writes into this position.
        OnClickSound();
        this.unitSlot = _i;
    }

    /// <summary>
    /// 選択ユニット 所持ユニット→該当デッキ
    /// </summary>
    /// <param name="_id"></param>
    public void SelectUnit(string _id)
    {
        this.unit_id = _id;
    }

    /// <summary>
    /// 選択デッキ内の武器番号の設定
    /// </summary>
    /// <param name="_i"></param>
    public void SelectWeaponSlot(int _i)
    {
        this.weaponSlot = _i;
    }

    /// <summary>
    /// 選択武器庫の設定
    /// </summary>
    /// <param name="_i"></param>
    public void SelectWeaponDeck(int _i)
    {
        this.weaponDeckId = _i;
    }

    /// <summary>
    /// 選択武器 所持ユニット→該当デッキ
    /// </summary>
    /// <param name="user_id"></param>
    /// <param name="_id"></param>
    public void SelectWeapon(string user_id, string _id)
    {
        this.user_weapon_id = user_id;
    }

    /// <summary>
    /// 選択中のユニットスロットに入れ替える
    /// </summary>
    public void SetUnit()
    {
        OnClickSound();

        // Finds the chosen unit among all owned units; if unit_id matches none, the method returns
        // after the click sound without posting.
        UnitEntity.UnitInfo _setUnit = null;
        foreach (UnitEntity.UnitInfo _info in ApiCommonDto.userDeckInfo.unit_list)
        {
            if (_info.unit_id == this.unit_id)
            {
                _setUnit = _info;
                break;
            }
        }
        if (_setUnit == null)
        {
            return;
        }

        // A slot past the end appends the unit unless it is already in the party. Picking slot 4
        // with 2 units therefore fills index 2, not 4.
        if (currentDeck.unit_list.Count - 1 < unitSlot)
        {
            if (this.UnitInCurrentDeckIndex(_setUnit.unit_id) < 0)
            {
                currentDeck.unit_list.Add(_setUnit);
            }
        }
        else
        {
            // The slot is occupied. If the picked unit is already elsewhere in the party, the two
            // swap places: party [A,B,C], slot 0, pick C gives [C,B,A]. Otherwise the slot's unit
            // is replaced.
            UnitEntity.UnitInfo _orineUnit = this.currentDeck.unit_list[this.unitSlot];
            UnitEntity.UnitInfo _targetUnit = _setUnit;
            if (IsUnitInCurrentDeck(_orineUnit.unit_id) && IsUnitInCurrentDeck(_targetUnit.unit_id))
            {
                int _targetIndex = this.UnitInCurrentDeckIndex(_targetUnit.unit_id);
                this.currentDeck.unit_list[_targetIndex] = _orineUnit;
                this.currentDeck.unit_list[this.unitSlot] = _targetUnit;
            }
            else
            {
                this.currentDeck.unit_list[unitSlot] = _setUnit;
            }
        }

        // The flag makes UnitDeckUpdateCallback return to the formation panel once the server
        // accepts the new list.
        UserDeckUnitEditApi.Instance.endAction = new Action<bool>(UnitDeckUpdateCallback);
        openUnitSuccessDialog = true;

        // The local list is edited before the post, and the whole unit list of the party is sent.
        UserDeckUnitEditApi.Instance.PostData(
            currentDeck.deck_id,
            currentDeck.unit_list
            );

        // 音声再生
        unitListController.PlayVoice();
    }

    public void EjectUnit()
    {
        // Removes the unit whose id equals the stored unit_id, not the one at unitSlot; the list
        // is posted even when nothing matched.
        if (currentDeck.unit_list.Count <= 0)
            return;
        OnClickSound();

        string _removeUnitID = string.Empty;
        foreach (UnitEntity.UnitInfo _info in ApiCommonDto.userDeckInfo.unit_list)
        {
            if (_info.unit_id == this.unit_id)
            {
                _removeUnitID = _info.unit_id;
                break;
            }
        }

        foreach (UnitEntity.UnitInfo _setUnitInfo in currentDeck.unit_list)
        {
            if (_removeUnitID == _setUnitInfo.unit_id)
            {
                // The break right after Remove is needed, because continuing a foreach over a List
                // after removing from it throws InvalidOperationException.
                currentDeck.unit_list.Remove(_setUnitInfo);
                break;
            }
        }

        UserDeckUnitEditApi.Instance.PostData(
            currentDeck.deck_id,
            currentDeck.unit_list
            );

        // Panels switch at once here rather than waiting for the server reply.
        deckViewMemberSelect.SetActive(false);
        deckViewFormation.SetActive(true);
    }

    /// <summary>
    /// 先頭のキャラ以外を削除する
    /// </summary>
    public void EjectAllUnit()
    {
        // Needs at least two units and keeps only index 0. The eject-all callback stays bound to
        // the unit API until SetUnit or the auto formation steps rebind it.
        if(currentDeck.unit_list.Count <= 1)
            return;
        OnClickSound();
        UserDeckUnitEditApi.Instance.endAction = new Action<bool>(UnitEjectAllUnitCallback );
        UnitEntity.UnitInfo unitInfo = currentDeck.unit_list[0];
        currentDeck.unit_list.Clear();
        currentDeck.unit_list.Add(unitInfo);

        UserDeckUnitEditApi.Instance.PostData(
            currentDeck.deck_id,
            currentDeck.unit_list
            );
    }

    /// <summary>
    /// On success only the unit view is refreshed.
    /// </summary>
    public void UnitEjectAllUnitCallback(bool result)
    {
        if(result == true)
            deckViewController.Refresh();
    }

    ////////////////////////////武器編成機能

    /// <summary>
    /// 指定の武器庫に武器セット
    /// </summary>
    public void SetWeapon()
    {
        // The matched weapon is kept in _weapon after this call and is also read by
        // RefreshDifferenceParameter.
        foreach (WeaponEntity.WeaponInfo _info in ApiCommonDto.userDeckInfo.weapon_list)
        {
            if (_info.user_weapon_id == this.user_weapon_id)
            {
                _weapon = _info;
                break;
            }
        }
        if (_weapon == null)
        {
            return;
        }

        // Builds a post-only copy of every storage of the party holding just user_weapon_id
        // values, so these edits leave currentDeck unchanged; the views refresh from the server
        // result in the callback.
        List<WeaponEntity.PostWeaponDeckInfo> weaponlist = new List<WeaponEntity.PostWeaponDeckInfo>();

        foreach (DeckEntity.WeaponDeckInfo _info in currentDeck.weapon_deck_list)
        {
            WeaponEntity.PostWeaponDeckInfo info = new WeaponEntity.PostWeaponDeckInfo();
            info.deck_type_id = _info.deck_type_id;
            info.weapon_list = new List<WeaponEntity.PostWeaponInfo>();
            foreach (WeaponEntity.WeaponInfo weaponInfo in _info.weapon_list)
            {
                WeaponEntity.PostWeaponInfo postInfo = new WeaponEntity.PostWeaponInfo();
                postInfo.user_weapon_id = weaponInfo.user_weapon_id;
                info.weapon_list.Add(postInfo);
            }
            weaponlist.Add(info);
        }

        List<WeaponEntity.PostWeaponInfo> setWeaponlist = weaponlist[weaponDeckId].weapon_list;

        string root_user_weapon_id = weaponListController.root_user_weapon_id;   //選択されている武器・入れ替える予定の武器

        // A non-empty root id means a weapon already in a storage was chosen to be replaced, so
        // the branch swaps the two ids wherever they appear.
        if (root_user_weapon_id != string.Empty)
        {  //倉庫の武器を選択している時
            WeaponEntity.PostWeaponInfo editInfo1 = null;
            WeaponEntity.PostWeaponInfo editInfo2 = null;
            //入れ替え対象データ（１／２）を探す
            foreach (WeaponEntity.PostWeaponDeckInfo deckInfo in weaponlist)
            {
                foreach (WeaponEntity.PostWeaponInfo _info in deckInfo.weapon_list)
                {
                    if (_info.user_weapon_id == root_user_weapon_id)
                    {
                        editInfo1 = _info;
                    }
                    if (_info.user_weapon_id == _weapon.user_weapon_id)
                    {
                        editInfo2 = _info;
                    }
                }
            }
            if (editInfo1 != null)
            {
                editInfo1.user_weapon_id = _weapon.user_weapon_id;
            }
            if (editInfo2 != null)
            {
                editInfo2.user_weapon_id = root_user_weapon_id;
            }
        }
        else
        {  //編成庫の武器選択中
            // Moves the chosen weapon: its first entry in each storage is removed (the break keeps
            // the foreach valid), then it is appended to storage weaponDeckId. Moving Y from [X,Y]
            // to [Z] gives [X] and [Z,Y].
            foreach (WeaponEntity.PostWeaponDeckInfo _info in weaponlist)
            {
                foreach (WeaponEntity.PostWeaponInfo info in _info.weapon_list)
                {
                    if (info.user_weapon_id == _weapon.user_weapon_id)
                    {
                        _info.weapon_list.Remove(info);
                        break;
                    }
                }
            }
            WeaponEntity.PostWeaponInfo newInfo = new WeaponEntity.PostWeaponInfo();
            newInfo.user_weapon_id = _weapon.user_weapon_id;
            weaponlist[weaponDeckId].weapon_list.Add(newInfo);
        }

        // The flag makes WeaponDeckUpdateCallback open the finish window once.
        openWeaponSuccessDialog = true;
        UserDeckWeaponEditAllApi.Instance.endAction = new Action<bool>(WeaponDeckUpdateCallback);
        UserDeckWeaponEditAllApi.Instance.PostData(currentDeck.deck_id, weaponlist);
    }

    /// <summary>
    /// 武器庫から選択中の武器を外す
    /// </summary>
    public void EjectWeapon()
    {
        // Removes by slot position, not by id, and edits currentDeck directly; weaponSlot must be
        // below the storage's count or List throws. Only this storage is posted, with its 1-based
        // number as the type id.
        currentDeck.weapon_deck_list[weaponDeckId].weapon_list.Remove(currentDeck.weapon_deck_list[weaponDeckId].weapon_list[weaponSlot]);
        UserDeckWeaponEditApi.Instance.PostData(currentDeck.deck_id, (weaponDeckId + 1).ToString(), currentDeck.weapon_deck_list[weaponDeckId].weapon_list);
    }

    public void EjectAllWeapon()
    {
        // Posts every storage of the party with its type id and an empty weapon list.
        List<WeaponEntity.PostWeaponDeckInfo> weaponlist = new List<WeaponEntity.PostWeaponDeckInfo>();

        foreach (DeckEntity.WeaponDeckInfo _info in currentDeck.weapon_deck_list)
        {
            WeaponEntity.PostWeaponDeckInfo info = new WeaponEntity.PostWeaponDeckInfo();
            info.deck_type_id = _info.deck_type_id;
            info.weapon_list = new List<WeaponEntity.PostWeaponInfo>();

            weaponlist.Add(info);
        }
        UserDeckWeaponEditAllApi.Instance.endAction = new Action<bool>(WeaponDeckUpdateCallback);
        UserDeckWeaponEditAllApi.Instance.PostData(currentDeck.deck_id, weaponlist);
    }

    //編成オート作成
    public void AutoFormation(
        List<UnitEntity.UnitInfo> unitDeck,
        List<WeaponEntity.WeaponInfo> weaponDeck_A,
        List<WeaponEntity.WeaponInfo> weaponDeck_B,
        List<WeaponEntity.WeaponInfo> weaponDeck_C
        )
    {
        // Expects weapon_deck_list to hold at least three storages, which get the type ids "1" to
        // "3" and the three given lists.
        autoFormationStepCount = 0;

        currentDeck.unit_list = unitDeck;
        sendDeck = currentDeck;
        sendDeck.weapon_deck_list[0].deck_type_id = "1";
        sendDeck.weapon_deck_list[0].weapon_list = weaponDeck_A;
        sendDeck.weapon_deck_list[1].deck_type_id = "2";
        sendDeck.weapon_deck_list[1].weapon_list = weaponDeck_B;
        sendDeck.weapon_deck_list[2].deck_type_id = "3";
        sendDeck.weapon_deck_list[2].weapon_list = weaponDeck_C;

        AutoFormationUnit();
    }

    public void AutoFormationUnit()
    {
        // With units, AutoFormationWeapon runs as the unit API's endAction, so weapons post only
        // after the unit reply; with none, the unit post is skipped.
        if (0 < sendDeck.unit_list.Count)
        {
            UserDeckUnitEditApi.Instance.endAction = new Action<bool>(AutoFormationWeapon);
            UserDeckUnitEditApi.Instance.PostData(
                sendDeck.deck_id,
                sendDeck.unit_list
                );
        }
        else
        {
            AutoFormationWeapon(true);
        }
    }

    public void AutoFormationWeapon(bool b = true)
    {
        // Only storage A's count is checked; when it is empty, nothing is posted for any storage,
        // even if B or C hold weapons.
        if (0 < sendDeck.weapon_deck_list[0].weapon_list.Count)
        {
            List<WeaponEntity.PostWeaponDeckInfo> weaponlist = new List<WeaponEntity.PostWeaponDeckInfo>();
            int count = 0;
            foreach (DeckEntity.WeaponDeckInfo _info in sendDeck.weapon_deck_list)
            {
                WeaponEntity.PostWeaponDeckInfo info = new WeaponEntity.PostWeaponDeckInfo();
                info.deck_type_id = _info.deck_type_id;
                info.weapon_list = new List<WeaponEntity.PostWeaponInfo>();
                string userIdString = string.Empty;
                count++;
                foreach (WeaponEntity.WeaponInfo weaponInfo in _info.weapon_list)
                {
                    WeaponEntity.PostWeaponInfo postInfo = new WeaponEntity.PostWeaponInfo();
                    postInfo.user_weapon_id = weaponInfo.user_weapon_id;
                    info.weapon_list.Add(postInfo);
                    userIdString += (postInfo.user_weapon_id + " ");
                }
                Debug.Log("userIdString" + count + "." + userIdString);
                weaponlist.Add(info);
            }
            UserDeckWeaponEditAllApi.Instance.endAction = new Action<bool>(AutoFormationFinishCallback);
            UserDeckWeaponEditAllApi.Instance.PostData(currentDeck.deck_id, weaponlist);
        }
        else
        {
            AutoFormationFinishCallback(true);
        }
    }

    /// <summary>
    /// The all-weapon API keeps this method as its endAction until SetWeapon or EjectAllWeapon
    /// rebinds it.
    /// </summary>
    public void AutoFormationFinishCallback(bool b = true)
    {
        Debug.Log("AutoFormationFinishCallback");

        autoFormationStepCount = 0;

        // 終了への処置
        UserDeckUnitEditApi.Instance.endAction = new Action<bool>(UnitDeckUpdateCallback);
        UserDeckWeaponEditApi.Instance.endAction = new Action<bool>(WeaponDeckUpdateCallback);

        Refresh();

    }

    ///////////////////////////////

    /// <summary>
    /// 通信完了時のコールバック
    /// </summary>
    public void DeckUpdateCallback(bool result)
    {
        // Joins the unit and weapon success handling and refreshes both views on success.
        if (result == true && openUnitSuccessDialog == true)
        {
            deckViewMemberSelect.SetActive(false);
            deckViewFormation.SetActive(true);
        }
        if (result == true && openWeaponSuccessDialog == true)
        {
            weaponSetFinishWindow.SetActive(true);
            openWeaponSuccessDialog = false;
        }
        if (result == true)
        {
            Refresh();
        }
    }

    /// <summary>
    /// ユニットセット時通信完了時のコールバック(2016.01/21)
    /// </summary>
    public void UnitDeckUpdateCallback(bool result)
    {
        // On success only the unit view is refreshed; the panel switch depends on
        // openUnitSuccessDialog.
        if (result == true && openUnitSuccessDialog == true)
        {
            deckViewMemberSelect.SetActive(false);
            deckViewFormation.SetActive(true);
        }
        if (result == true)
        {
            UpdateUnitView();
        }
    }

    /// <summary>
    /// 武器データセット完了時のコールバック(2016.02/07)
    /// </summary>
    public void WeaponDeckUpdateCallback(bool result)
    {
        // Refreshes both the unit and weapon views, then opens the finish window if SetWeapon
        // requested it.
        if (result == true)
        {
            Refresh();
        }
        if (result == true && openWeaponSuccessDialog == true)
        {
            weaponSetFinishWindow.SetActive(true);
            openWeaponSuccessDialog = false;

        }
    }

    /// <summary>
    /// 現在装備している武器データとの比較
    /// </summary>
    /// <param name="sourceHP">選択中の武器HP</param>
    /// <param name="sourceATK">選択中の武器ATK</param>
    /// <param name="destHP">変更後の武器HP</param>
    /// <param name="destATK">変更後の武器ATK</param>
    public void RefreshDifferenceParameter(int sourceHP, int sourceATK, int destHP, int destATK)
    {

        // Needs _weapon from an earlier SetWeapon. Ties count as an increase: sourceHP 100, destHP
        // 80 gives "-" in minusColor and a difference of 20, shown as "HP  " plus _weapon.hp plus
        // " (-20)".
        if (_weapon == null)
        {
            return;
        }

        string hpSign = string.Empty;
        string atkSign = string.Empty;

        // 符号セット
        SetSign(ref hpSign, WeaponWindowHpText, sourceHP <= destHP);
        SetSign(ref atkSign, WeaponWindowAtkText, sourceATK <= destATK);

        // 数値計算
        int hpDiff = Mathf.Abs(destHP - sourceHP);
        int atkDiff = Mathf.Abs(destATK - sourceATK);

        // テキスト置き換え
        WeaponWindowHpText.text = "HP  " + _weapon.hp + " (" + hpSign + hpDiff.ToString() + ")";
        WeaponWindowAtkText.text = "ATK " + _weapon.atk + " (" + atkSign + atkDiff.ToString() + ")";
    }

    /// <summary>
    /// 符号、色をセットする
    /// </summary>
    /// <param name="sign">符号</param>
    /// <param name="text">対象テキスト</param>
    /// <param name="IsUp">増減(増:true 減:false)</param>
    private void SetSign(ref string sign, Text text, bool IsUp)
    {
        // Writes the sign through the ref argument and colours the given text at the same time.
        if (IsUp == true)
        {//増加
            sign = "+";
            text.color = plusColor;
        }
        else
        {
            sign = "-";
            text.color = minusColor;
        }
    }

    /// <summary>
    /// 編成ボタンクリック時
    /// </summary>
    public void OnClickSound()
    {
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.Cuesheets.CS_SE_SYSTEM, "CS-SE-System", 102);
    }

    /// <summary>
    /// キャラ選択画面。デッキに編成中？
    /// </summary>
    /// <param name="unit_id"></param>
    /// <returns></returns>
    public bool IsUnitInCurrentDeck(string unit_id)
    {
        // Returns false whenever unitSlot is past the end of the list, whatever the id: with 2
        // units and slot 3 it is false even for a unit already in the party.
        if (unitSlot >= currentDeck.unit_list.Count)
        {
            return false;
        }

        foreach (UnitEntity.UnitInfo _info in currentDeck.unit_list)
        {
            if (_info.unit_id == unit_id) return true;
        }

        return false;
    }

    /// <summary>
    /// キャラ選択画面。デッキに編成中？
    /// </summary>
    public int UnitInCurrentDeckIndex(string unit_id)
    {
        // Pairs each unit with its index and returns the first match's position, or -1 when the id
        // is absent.
        foreach (var v in currentDeck.unit_list.Select((value, index) => new { value, index }))
        {
            if (v.value.unit_id == unit_id) return v.index;
        }

        return -1;
    }

    /// <summary>
    /// 武器選択画面。デッキに編成中？
    /// </summary>
    /// <param name="weaponUserId"></param>
    /// <returns></returns>
    public bool IsWeaponInCurrentDeck(string weaponUserId)
    {
        // Same slot guard as for units, using weaponSlot and the current storage.
        if (weaponSlot >= currentDeck.weapon_deck_list[weaponDeckId].weapon_list.Count)
        {
            return false;
        }

        foreach (WeaponEntity.WeaponInfo _info in currentDeck.weapon_deck_list[weaponDeckId].weapon_list)
        {
            if (_info.user_weapon_id == weaponUserId) return true;
        }

        return false;

    }

}
