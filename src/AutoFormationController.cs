/*
 * Builds an automatic deck from the user's owned units and weapons. OpenWindowWeapon and
 * OpenWindowUnit clear the listeners on the character and weapon toggles, preset which one is on,
 * and then call OpenWindow, which re-attaches listeners that keep at least one of the two on and
 * shows the panel. Submit reads the name of the active attribute toggle and ranks the units and/or
 * weapons, putting matches to that attribute first. It fills one unit list of up to five and three
 * weapon lists of up to five each, hands all four to DeckSceneManager.AutoFormation and hides the
 * panel.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Entity;
using Manager;

public class AutoFormationController : MonoBehaviour {
  [SerializeField]
  private GameObject visible;

  [SerializeField]
  private ToggleGroup attributeToggle;

  [SerializeField]
  private Toggle characterToggle;

  [SerializeField]
  private Toggle weaponToggle;

  [SerializeField]
  private List<UnitEntity.UnitInfo> autoUnitDeck;

  [SerializeField]
  private List<WeaponEntity.WeaponInfo> autoWeaponDeck_A;

  [SerializeField]
  private List<WeaponEntity.WeaponInfo> autoWeaponDeck_B;

  [SerializeField]
  private List<WeaponEntity.WeaponInfo> autoWeaponDeck_C;

  // Use this for initialization
  private void Start() {
  }

  /// <summary>
  /// Makes the two toggles act so that at least one stays on. If sourceToggle is turned off while
  /// otherOne is already off, it is switched back on. Any other change plays the system sound cue.
  /// </summary>
  private void SetToggleEvent(Toggle sourceToggle, Toggle otherOne) {
    UnityAction<bool> OnSourceToggleChanged = (bool isOn) => {
      if(!isOn && !otherOne.isOn) {
        // Setting isOn here raises onValueChanged again with true, and that call lands in the else
        // branch, so the snap-back also plays the cue.
        sourceToggle.isOn = true;
      } else {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
      }
    }; sourceToggle.onValueChanged.AddListener(OnSourceToggleChanged);
  }

  // Update is called once per frame
  private void Update() {
  }

  //武器と所持ユーザーのトグルの確認
  public void OpenWindowWeapon() {
    // Listeners are removed before the preset so that setting isOn plays no cue and skips the
    // snap-back rule. OpenWindow adds a listener afresh on each toggle, so without this removal
    // every opening would stack one more.
    weaponToggle.onValueChanged.RemoveAllListeners();
    characterToggle.onValueChanged.RemoveAllListeners();

    weaponToggle.isOn = true;
    characterToggle.isOn = false;

    OpenWindow();
  }

  public void OpenWindowUnit() {
    weaponToggle.onValueChanged.RemoveAllListeners();
    characterToggle.onValueChanged.RemoveAllListeners();

    weaponToggle.isOn = false;
    characterToggle.isOn = true;

    OpenWindow();
  }

  /// <summary>
  /// Expects the toggle listeners to be cleared already, as both public openers do, because it adds
  /// exactly one listener to each toggle.
  /// </summary>
  private void OpenWindow() {
    SetToggleEvent(characterToggle, weaponToggle);
    SetToggleEvent(weaponToggle, characterToggle);

    visible.SetActive(true);
    CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
  }

  public void Submit() {
    DeckSceneManager.Instance.OnClickSound();

    List<UnitEntity.UnitInfo> userUnits = ApiCommonDto.userDeckInfo.unit_list;
    IOrderedEnumerable<UnitEntity.UnitInfo> sortedUserUnits = null;

    List<WeaponEntity.WeaponInfo> userWeapons = ApiCommonDto.userDeckInfo.weapon_list;
    IOrderedEnumerable<WeaponEntity.WeaponInfo> sortedUserWeapons = null;

    //デッキ初期化して
    autoUnitDeck = new List<UnitEntity.UnitInfo>();
    // The lists are recreated on every Submit, so a deck whose toggle is off is passed on empty.
    autoWeaponDeck_A = new List<WeaponEntity.WeaponInfo>();
    autoWeaponDeck_B = new List<WeaponEntity.WeaponInfo>();
    autoWeaponDeck_C = new List<WeaponEntity.WeaponInfo>();

    //受属性を取得
    string attribute = attributeToggle.ActiveToggles().FirstOrDefault().name;

    // With both toggles off, nothing is handed over and the panel stays open, though the lists
    // above were already reset.
    if(!characterToggle.isOn && !weaponToggle.isOn) {
      return;
    }

    //属性一致を優先し、レア度・レベル・攻撃力と体力の合計で並び替えしてから、5体取得
    if(characterToggle.isOn) {
      // Descending on the bool puts attribute matches first. Ties then fall to rarity, level, hp
      // plus atk, and unit_id, all parsed from strings with int.Parse. Example: two matching units
      // of rarity 5 at levels 40 and 50 put the level-50 unit first.
      sortedUserUnits = userUnits.OrderByDescending(a => a.attribute_id == attribute).ThenByDescending(a => int.Parse(a.rarity))
                            .ThenByDescending(a => int.Parse(a.unit_lv))
                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                            .ThenByDescending(a => int.Parse(a.unit_id));
      //自動編成ユニットデッキに設定
      int deckCnt = 0;
      // Takes the first five in ranked order, or fewer if the user owns fewer.
      foreach(UnitEntity.UnitInfo unit in sortedUserUnits) {
        if(deckCnt >= 5) {
          break;
        }
        autoUnitDeck.Add(unit);
        deckCnt++;
      }
    }

    //属性一致を優先し、攻撃力と体力の合計で並び替えしてから、15個取得
    if(weaponToggle.isOn) {
      // Unlike units, weapons are ranked by hp plus atk before rarity, and level is not used.
      sortedUserWeapons = userWeapons.OrderByDescending(a => a.attribute_id == attribute)
                              .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                              .ThenByDescending(a => int.Parse(a.rarity))
                              .ThenByDescending(a => int.Parse(a.weapon_id));

      // These strings only collect user_weapon_id values, separated by spaces, for the debug log
      // lines below.
      string zairyoA = string.Empty;
      string zairyoB = string.Empty;
      string zairyoC = string.Empty;
      //自動編成武器デッキに設定
      int deckCnt = 0;
      // deckCnt counts only weapons that were kept, so excluded ones take no slot. Kept positions
      // 0–4 go to A, 5–9 to B and 10–14 to C, and the loop stops at the sixteenth kept weapon.
      foreach(WeaponEntity.WeaponInfo weapon in sortedUserWeapons) {
        //武器の中には餓狼の爪のようなバフ武器が含まれるのでそれを除外
        if(StrengthSceneManager.IsWeaponTypeGearStrength(weapon)) {
          continue;
        }
        if(deckCnt < 5) {
          autoWeaponDeck_A.Add(weapon);
          zairyoA += weapon.user_weapon_id + " ";
        } else if(deckCnt < 10) {
          autoWeaponDeck_B.Add(weapon);
          zairyoB += weapon.user_weapon_id + " ";
        } else if(deckCnt < 15) {
          autoWeaponDeck_C.Add(weapon);
          zairyoC += weapon.user_weapon_id + " ";
        } else {
          break;
        }
        deckCnt++;
      }

      Debug.Log("自動編成A " + zairyoA);
      Debug.Log("自動編成B " + zairyoB);
      Debug.Log("自動編成C " + zairyoC);
    }

    // All four lists are passed even when one is empty because its toggle was off or too few items
    // qualified.
    DeckSceneManager.Instance.AutoFormation(autoUnitDeck, autoWeaponDeck_A, autoWeaponDeck_B, autoWeaponDeck_C);
    visible.SetActive(false);
  }
}
