/*
 * Shows the three weapon sub-decks of DeckSceneManager's current deck in fixed slot views and
 * totals their HP and attack. It also sends slot taps and the reset button back to that manager.
 * Initialize and Refresh copy the deck's first three weapon lists into the slots and flatten them
 * into allDeckWeaponData. OnOpneListView hands a chosen slot to the weapon list and hides this
 * view. OnResetSetting asks for confirmation before ResetSetting has the manager eject every
 * weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Manager;

/// <summary>
/// 武器デッキデータを保持
/// </summary>
public class DeckWeaponView : MonoBehaviour
{
    /// <summary>
    /// Refresh makes its Button interactable only when at least one slot in the three sub-decks
    /// shows a weapon.
    /// </summary>
    [SerializeField]
    GameObject resetButton;
    /// <summary>
    /// 合計HPテキスト
    /// </summary>
    [SerializeField]
    Text totalHpText;
    /// <summary>
    /// 合計攻撃テキスト
    /// </summary>
    [SerializeField]
    Text totalAtkText;
    /// <summary>
    /// 武器デッキ種類１
    /// </summary>
    [SerializeField]
    List<WeaponItemView> deckType1 = new List<WeaponItemView>();
    /// <summary>
    /// 武器デッキ種類２
    /// </summary>
    [SerializeField]
    List<WeaponItemView> deckType2 = new List<WeaponItemView>();
    /// <summary>
    /// 武器デッキ種類３
    /// </summary>
    [SerializeField]
    List<WeaponItemView> deckType3 = new List<WeaponItemView>();

    /// <summary>
    /// Refresh replaces this with the matching entry of the current deck's weapon_deck_list, so
    /// until then it holds a new empty instance.
    /// </summary>
    private Entity.DeckEntity.WeaponDeckInfo deckDataType1 = new Entity.DeckEntity.WeaponDeckInfo();

    private Entity.DeckEntity.WeaponDeckInfo deckDataType2 = new Entity.DeckEntity.WeaponDeckInfo();

    private Entity.DeckEntity.WeaponDeckInfo deckDataType3 = new Entity.DeckEntity.WeaponDeckInfo();

    /// <summary>
    /// Each Refresh rebuilds this from the weapons of sub-decks 1, 2 and 3, in that order.
    /// </summary>
    public List<Entity.WeaponEntity.WeaponInfo> allDeckWeaponData = new List<Entity.WeaponEntity.WeaponInfo>();

    public void Initialize()
    {
        Refresh();
    }

    public void Refresh()
    {

        // weapon_deck_list needs at least three entries, or this indexing throws.
        deckDataType1 = DeckSceneManager.Instance.currentDeck.weapon_deck_list[0];
        deckDataType2 = DeckSceneManager.Instance.currentDeck.weapon_deck_list[1];
        deckDataType3 = DeckSceneManager.Instance.currentDeck.weapon_deck_list[2];


        allDeckWeaponData.Clear();
        foreach (var deckWeaponData in deckDataType1.weapon_list){
            allDeckWeaponData.Add(deckWeaponData);
        }
        foreach (var deckWeaponData in deckDataType2.weapon_list){
            allDeckWeaponData.Add(deckWeaponData);
        }
        foreach (var deckWeaponData in deckDataType3.weapon_list){
            allDeckWeaponData.Add(deckWeaponData);
        }

        int totalHp = 0;
        int totalAtk = 0;
        foreach (var deckWeaponData in allDeckWeaponData)
        {
            // hp and atk are strings and must parse as integers, or int.Parse throws; for example,
            // weapons with hp "100" and "50" give totalHp 150.
            totalHp += int.Parse(deckWeaponData.hp);
            totalAtk += int.Parse(deckWeaponData.atk);
        }
        // The texts are read before they are overwritten, so the manager gets the old totals next
        // to the new ones, for example 120 and 150 for HP; the texts must already hold integers on
        // the first call.
        DeckSceneManager.Instance.RefreshDifferenceParameter(int.Parse(totalHpText.text), int.Parse(totalAtkText.text), totalHp, totalAtk);
        totalHpText.text = totalHp.ToString();
        totalAtkText.text = totalAtk.ToString();


        ItemViewToggleStatusType itemViewToggleStatusType = WeaponFilterController.Instance.GetToggleStatusType();

        bool isDeckEquip = false;

        // Slot i is filled only when the sub-deck has an i-th weapon; for example, three slot
        // views and two weapons fill slots 0 and 1 and clear slot 2, and weapons past the slot
        // count still count in the totals but are not shown.
        for (int i = 0; i < deckType1.Count; i++)
        {
            if (i < deckDataType1.weapon_list.Count)
            {
                deckType1[i].statusType = itemViewToggleStatusType;
                deckType1[i].setData(deckDataType1.weapon_list[i]);
                deckType1[i].transform.GetChild(0).gameObject.SetActive(true);
                deckType1[i].Refresh();
                isDeckEquip = true;
            }
            else
            {
                // Empty slots get a fresh WeaponInfo and have their first child hidden; they skip
                // the status type and Refresh.
                Entity.WeaponEntity.WeaponInfo weaponInfo = new Entity.WeaponEntity.WeaponInfo();
                deckType1[i].setData(weaponInfo);
                deckType1[i].transform.GetChild(0).gameObject.SetActive(false);
            }


        }

        for (int i = 0; i < deckType2.Count; i++)
        {
            if (i < deckDataType2.weapon_list.Count)
            {
                deckType2[i].statusType = itemViewToggleStatusType;
                deckType2[i].setData(deckDataType2.weapon_list[i]);
                deckType2[i].transform.GetChild(0).gameObject.SetActive(true);
                deckType2[i].Refresh();
                isDeckEquip = true;
            }
            else
            {
                Entity.WeaponEntity.WeaponInfo weaponInfo = new Entity.WeaponEntity.WeaponInfo();
                deckType2[i].setData(weaponInfo);
                deckType2[i].transform.GetChild(0).gameObject.SetActive(false);
            }


        }

        for (int i = 0; i < deckType3.Count; i++)
        {
            if (i < deckDataType3.weapon_list.Count)
            {
                deckType3[i].statusType = itemViewToggleStatusType;
                deckType3[i].setData(deckDataType3.weapon_list[i]);
                deckType3[i].transform.GetChild(0).gameObject.SetActive(true);
                deckType3[i].Refresh();
                isDeckEquip = true;
            }
            else
            {
                Entity.WeaponEntity.WeaponInfo weaponInfo = new Entity.WeaponEntity.WeaponInfo();
                deckType3[i].setData(weaponInfo);
                deckType3[i].transform.GetChild(0).gameObject.SetActive(false);
            }


        }

        resetButton.GetComponent<Button>().interactable = isDeckEquip;

    }

    /// <summary>
    /// WeaponDeckId must be 0, 1 or 2, since any other value leaves deckTypeList null; an empty
    /// slot passes the user_weapon_id of its blank WeaponInfo.
    /// </summary>
    public void OnOpneListView(int slotIndex)
    {
        int deckId = DeckSceneManager.Instance.WeaponDeckId;
        List<WeaponItemView> deckTypeList = null;
        if (deckId == 0)
        {
            deckTypeList = deckType1;
        }

        if (deckId == 1)
        {
            deckTypeList = deckType2;
        }

        if (deckId == 2)
        {
            deckTypeList = deckType3;
        }

        DeckSceneManager.Instance.SelectWeaponSlot(slotIndex);
        DeckSceneManager.Instance.WeaponListController.SetSelectedId(deckTypeList[slotIndex].weaponInfo.user_weapon_id);
        DeckSceneManager.Instance.WeaponListController.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void OnResetSetting()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.GroupType.NONE, "CS-SE-System", SENameList.PermitSE);
        // ResetSetting runs on confirm and ResetCancel on cancel, so nothing changes until the
        // user confirms.
        CommonLoading.Instance.SystemPopup("確認", "デッキからギアを\n全て外してもよろしいですか？", ResetSetting, ResetCancel, true);
    }
    public void ResetSetting()
    {
        // Only the manager is called here; this method does not refresh the view itself.
        DeckSceneManager.Instance.EjectAllWeapon();
    }
    /// <summary>
    /// Does nothing, so cancelling leaves the deck as it was.
    /// </summary>
    public void ResetCancel()
    {

    }
}
