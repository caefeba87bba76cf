/*
 * Runs the unit list screen for deck building: it fills a recycling scroll list with the user's
 * units, sorted and filtered by the filter dialog, and drives a status view and detail views for
 * the selected unit. For each unit, Refresh builds item data with two callbacks: one marks rows
 * whose unit is in the current deck, the other reacts to selection by loading details, previewing
 * the unit and choosing between the set and remove buttons. root_unit_id names the preselected
 * unit, which SetSelectedId sets only when that unit is in the current deck. Only one unit voice
 * cue sheet is registered at a time; the last one is released in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Entity;
using System;
using Manager;

/// <summary>
/// 育成画面『ユニット一覧』のコントローラークラス
/// </summary>
public class UnitListController : MonoBehaviour
{
    [SerializeField] ToggleGroup toggleGroup;
    [SerializeField] GameObject setButton;
    [SerializeField] GameObject ejectButton;
    /// <summary>ユニット数テキスト</summary>
    [SerializeField] Text unitCountText;
    ///<summary>ユニット詳細ビュー</summary>
    [SerializeField] UnitItemView statusView;
    /// <summary>ステータス画面</summary>
    [SerializeField] List<UnitItemView> detailView;

    /// <summary>無限スクロールリスト：ユニット</summary>
    [SerializeField] ItemViewOnUpdateItem unitItemViewCtrl;

    /// <summary>
    /// Id of the unit selected when the list is rebuilt; empty when the chosen unit is not in the
    /// current deck.
    /// </summary>
    public string root_unit_id;

    /// <summary>前回選択したユニット</summary>
    private string lastPlayVoiceId = string.Empty;


    /// <summary>
    /// ユニットフィルターダイアログの表示イベント
    /// </summary>
    public void OpenFilterDialog()
    {
        // ダイアログ表示
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.OpenWindow("DeckChara",
            () =>
            {
                // ユニット一覧の再構築
                Refresh();
            }, null);

    }

    /// <summary>
    /// 画面の更新
    /// </summary>
    public void Refresh()
    {
        // The count is the size of the whole unit list, before any filtering.
        unitCountText.text = ApiCommonDto.userDeckInfo.unit_list.Count.ToString();

        // ユニットステータス・ユニット所持者の再配置、ソート、ToggleStatusTypeの取得
        statusView.gameObject.SetActive(false);
        List<Entity.UnitEntity.UnitInfo> sortDataList = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetDataListSortAndFilter("DeckChara", ApiCommonDto.userDeckInfo.unit_list);
        ItemViewToggleStatusType toggleStatusType = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetToggleStatusType();
        // Old item data is cleared so a rebuild, after filtering or after SetSelectedId, replaces
        // the list instead of appending to it.
        unitItemViewCtrl.ClearItemData();
        int i = 0;
        foreach (Entity.UnitEntity.UnitInfo chara in sortDataList)
        {
            ItemViewOnUpdateItem.ItemData addItemData = new ItemViewOnUpdateItem.ItemData();
            addItemData.unitInfo = chara;
            addItemData.toggleStatusType = toggleStatusType;
            // Runs when a row is shown: the row is marked assigned if its unit appears in the
            // current deck, then LockParty shows the party mark for assigned rows and keeps every
            // row interactable.
            addItemData.RefreshEvent = (ItemViewOnUpdateItem.ItemData item) =>
            {
                // パーティーロック処理
                addItemData.unitItemView.assigned = false;
                foreach (Entity.UnitEntity.UnitInfo unitInfo in SingletonMonoBehaviourFast<DeckSceneManager>.Instance.currentDeck.unit_list)
                {
                    if (unitInfo.unit_id == chara.unit_id)
                    {
                        item.unitItemView.assigned = true;
                    }
                }

                // ロック処理
                item.unitItemView.LockParty(item.unitItemView.assigned, true);
            };
            addItemData.ToggleEvent = (isOn) =>
            {
                // ステータスビューにユニットデータをセットし、更新
                if (isOn == true)
                {
                    SetDetailData(chara.unit_id);
                    SingletonMonoBehaviourFast<DeckSceneManager>.Instance.SelectUnit(chara.unit_id);//プレビュー用

                    statusView.gameObject.SetActive(true);

                    // A deck member that is the root unit, or any deck member when there is no
                    // root, offers removal. With fewer than two units in the deck, neither button
                    // is shown.
                    if ((addItemData.unitItemView.assigned == true && addItemData.unitItemView._unit_id == root_unit_id) ||
                    addItemData.unitItemView.assigned == true && root_unit_id == string.Empty)
                    {
                        if (SingletonMonoBehaviourFast<DeckSceneManager>.Instance.currentDeck.unit_list.Count >= 2)
                            ActiveEjectButton();
                        else
                        {
                            ejectButton.SetActive(false);
                            setButton.SetActive(false);
                        }
                    }
                    else
                    {
                        // Units not in the deck offer the set button, and their voice cue sheet is
                        // registered so PlayVoice can use it.
                        ActiveSetButton();
                        RegisterVoice(chara.unit_id);
                    }
                }
            };

            // 最初のデータをセットする
            if (addItemData.unitInfo.unit_id == root_unit_id)
            {
                // トグルのONフラグを立てる
                addItemData.SetToggleFlag(true);

                SetDetailData(chara.unit_id);
                SingletonMonoBehaviourFast<DeckSceneManager>.Instance.SelectUnit(chara.unit_id);//プレビュー用

                statusView.gameObject.SetActive(true);
                if (SingletonMonoBehaviourFast<DeckSceneManager>.Instance.currentDeck.unit_list.Count >= 2)
                {
                    ActiveEjectButton();
                }
                else
                {
                    ejectButton.SetActive(false);
                    setButton.SetActive(false);
                }
            }

            unitItemViewCtrl.AddItemData(i, addItemData);
            i++;
        }

        // リスト作成
        unitItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Unit, 5, 1, string.Empty);

    }

    /// <summary>
    /// 表示用ユニットデータのセット
    /// </summary>
    /// <param name="unit_id">ユニットID</param>
    public void SetDetailData(string unit_id)
    {
        // Stops at the first unit with a matching id; an unknown id leaves the views unchanged.
        foreach (Entity.UnitEntity.UnitInfo unitInfo in ApiCommonDto.userDeckInfo.unit_list)
        {
            if (unitInfo.unit_id == unit_id)
            {
                foreach (UnitItemView view in detailView)
                {
                    view.setUnitData(unitInfo);
                    // Inactive views are only given data; their OnEnable calls Refresh when they
                    // are shown.
                    if (view.gameObject.activeInHierarchy)
                    {
                        view.Refresh();
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// セットされているユニットの特定
    /// </summary>
    /// <param name="unitItem">選択されたユニットビュー</param>
    public void SetSelectedId(UnitItemView unitItem)
    {
        //unitInfoのidと照合
        if (SingletonMonoBehaviourFast<DeckSceneManager>.Instance.IsUnitInCurrentDeck(unitItem._unit_id))
        {
            root_unit_id = unitItem._unit_id;
        }
        else
        {
            root_unit_id = string.Empty;
        }

        // Rebuilds the whole list so the new root unit starts selected with the right buttons.
        Refresh();

    }

    /// <summary>
    /// デッキにセットするを活性
    /// </summary>
    void ActiveSetButton()
    {
        setButton.SetActive(true);
        ejectButton.SetActive(false);
    }


    /// <summary>
    /// デッキを外すを活性
    /// </summary>
    void ActiveEjectButton()
    {
        setButton.SetActive(false);
        ejectButton.SetActive(true);
    }

    /// <summary>
    /// 前回選択したキャラボイスの登録
    /// </summary>
    public void RegisterVoice(string voiceId)
    {
        //cueの登録
        if (lastPlayVoiceId != voiceId)
        {
            if (lastPlayVoiceId != string.Empty)
            {
                SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + lastPlayVoiceId);
            }
            lastPlayVoiceId = voiceId;
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.RegisterCueSheet("CS-SE-Unit" + lastPlayVoiceId);
        }
    }

    /// <summary>
    /// 決定音の再生
    /// </summary>
    public void PlayVoice()
    {
        // Plays cue 1 from the most recently registered unit cue sheet.
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(
            TableUtil.VoiceGeneration.CV_BATTLE,
            "CS-SE-Unit" + lastPlayVoiceId,
            1
            );
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void OnDestroy()
    {
        // Releases the last registered unit cue sheet when the screen is destroyed.
        if (lastPlayVoiceId != string.Empty)
        {
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + lastPlayVoiceId);
        }
    }

}
