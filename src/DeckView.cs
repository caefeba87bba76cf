/*
 * Shows the units of DeckSceneManager's current party across a fixed set of item slots and runs
 * the reset-to-leader flow. Refresh reads the party straight from ApiCommonDto by deckIndex, fills
 * one item per unit and hides the first child of the remaining items. Opening a slot selects it in
 * DeckSceneManager before handing the item to the unit list and hiding this view. Reset asks for
 * confirmation, then DeckSceneManager.EjectAllUnit keeps only the first unit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

using Manager;
using Entity;

public class DeckView : MonoBehaviour {
	
	/// <summary>
	/// キャラクター表示アイテム配列
	/// </summary>
	[SerializeField] private List<UnitItemView> items;

	[SerializeField] private GameObject resetButton;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(){
		Refresh();
	}

	/// <summary>
	/// 表示を更新
	/// </summary>
	public void Refresh(){

		// 表示更新開始
		int deckIndex = DeckSceneManager.Instance.deckIndex;

        int unitCounter = 0;

		// 表示更新
		for(int i=0; i<items.Count; i++){
			// Units beyond items.Count are not shown; items beyond the unit count keep their old
			// data, but their first child is hidden.
			if(i < ApiCommonDto.userDeckInfo.deck_list[deckIndex].unit_list.Count){
                items[i].setUnitData(ApiCommonDto.userDeckInfo.deck_list[deckIndex].unit_list[i]);
                items[i].transform.GetChild(0).gameObject.SetActive(true);
                items[i].Refresh();
                unitCounter++;
            }else{
				//表示しない(2016.01/15)
                items[i].transform.GetChild(0).gameObject.SetActive(false);
				
			}
		}

        // Reset is enabled only with at least two units, the same limit EjectAllUnit checks.
        resetButton.GetComponent<Button>().interactable = unitCounter >= 2;
	}
	
	/// <summary>
	/// キャラ一覧ウインドー開く
	/// </summary>
	/// <param name="slotIndex"></param>
	public void OnOpneListView(int slotIndex){
		DeckSceneManager.Instance.UnitListController.gameObject.SetActive(true);
		DeckSceneManager.Instance.SelectUnitSlot( slotIndex );
        // SelectUnitSlot runs first, so a later SetUnit writes into this slot; it also plays the
        // click sound.
        DeckSceneManager.Instance.UnitListController.SetSelectedId(items[slotIndex]);
		this.gameObject.SetActive( false );
	}

    public void OnResetSetting()
    {
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.Cuesheets.CS_SE_SYSTEM, "CS-SE-System", 102);
        // ResetSetting runs on confirm and ResetCancel on cancel, and each plays the system sound
        // again.
        CommonLoading.Instance.SystemPopup("確認", "先頭のキャラクター以外を\n外してもよろしいですか？", ResetSetting,ResetCancel);
    }

    /// <summary>
    /// 先頭のキャラ以外をデッキから削除する
    /// </summary>
    public void ResetSetting()
    {
        CriSoundManager.Instance.PlayCue((int)CriSoundManager.Cuesheets.CS_SE_SYSTEM, "CS-SE-System", 102);
        DeckSceneManager.Instance.EjectAllUnit();
    }

    /// <summary>
    /// キャンセル時は効果音のみ再生する
    /// </summary>
    public void ResetCancel(){
        CriSoundManager.Instance.PlayCue( (int)CriSoundManager.Cuesheets.CS_SE_SYSTEM, "CS-SE-System", 102 );
    }

}
