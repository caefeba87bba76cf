/*
 * Holds a chosen slot and unit id, set through SelectUnitSlot and SelectUnit, which must both be
 * called before SetUnit. SetUnit looks the id up in the user's unit list and writes the match into
 * currentDeck at that slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;

public class DeckEditor : MonoBehaviour {
  private int deckIndex;
  private int unitSlot;
  private string unit_id;

  private DeckEntity.DeckInfo currentDeck;

  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
  }

  public void SelectUnitSlot(int _i) {
    this.unitSlot = _i;
  }

  public void SelectUnit(string _id) {
    this.unit_id = _id;
  }

  public void SetUnit() {
    UnitEntity.UnitInfo _selectUnit = null;
    foreach(UnitEntity.UnitInfo deckUnit in ApiCommonDto.userDeckInfo.unit_list) {
      if(deckUnit.unit_id == this.unit_id) {
        _selectUnit = deckUnit;
        break;
      }
    }

    // An id not found in the user's units leaves the deck unchanged.
    if(_selectUnit == null) {
      return;
    }

    // A slot past the end appends instead of indexing. Example: with two units, slot 4 adds the
    // unit at index 2.
    if(currentDeck.unit_list.Count - 1 < this.unitSlot) {
      currentDeck.unit_list.Add(_selectUnit);
    } else {
      this.currentDeck.unit_list[this.unitSlot] = _selectUnit;
    }
  }
}
