/*
 * Shows the popup for a quest the player lacks AP to start. Init stores the quest, item and user
 * data and clears rows from any earlier call through Reset. It then spawns one row for each listed
 * recovery item the player owns and writes the shortfall message. Spawned rows are kept in
 * _ApItemGameObject so the next Init or Reset can destroy them.
 */
using Entity;
using Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestApShortPopupView : QuestPopupBase
{
  [SerializeField]
  private Text _QuestDescription;
  [SerializeField]
  private GameObject _ApShortItem;
  [SerializeField]
  private GameObject _ParentApShortItem;
  /// <summary>
  /// The order here sets the order the rows appear under the parent; ids the player doesn't own are
  /// skipped.
  /// </summary>
  private List<string> _ApRecoverItemList = new List<string>()
  {
    "4030002",
    "4030003",
    "4030001"
  };
  private List<GameObject> _ApItemGameObject = new List<GameObject>();
  private UserQuestDto.QuestInfo _QuestInfo;
  private List<ItemEntity.ItemInfo> _ItemList;
  private UserInfoEntity.UserInfo _UserInfo;
  private int _CurerntStamina;

  public void Init(UserQuestDto.QuestInfo questInfo, List<ItemEntity.ItemInfo> itemList, UserInfoEntity.UserInfo userInfo)
  {
    this._QuestInfo = questInfo;
    this._ItemList = itemList;
    this._UserInfo = userInfo;
    // Stamina is read from the header once per Init, so later header changes don't reach the
    // message until Init runs again.
    this._CurerntStamina = SingletonMonoBehaviourFast<CommonHeader>.Instance._stamina;
    // Must run before spawning, or rows from the previous opening stay and new ones stack beside
    // them.
    this.Reset();
    foreach (string itemId in this._ApRecoverItemList)
    {
      // Stays null when the player has none of this id in _ItemList; no row is made for it then.
      ItemEntity.ItemInfo itemInfo = null;
      foreach (ItemEntity.ItemInfo item in this._ItemList)
      {
        if (item.item_id == itemId)
        {
          itemInfo = item;
          break;
        }
      }
      if (itemInfo == null)
      {
        continue;
      }
      GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._ApShortItem);
      // Passing false keeps the template's local layout values instead of preserving its world
      // position under the new parent.
      gameObject.transform.SetParent(this._ParentApShortItem.transform, false);
      gameObject.SetActive(true);
      gameObject.GetComponent<QuestApShortItem>().Init(itemInfo, this._UserInfo);
      this._ApItemGameObject.Add(gameObject);
    }
    // The shortfall is quest stamina minus current stamina, clamped at zero: stamina "30" with 12
    // on hand shows 18, and with 40 on hand shows 0. int.Parse throws if stamina isn't numeric.
    this._QuestDescription.text = string.Format("「<color=#ffa200>{0}</color>」を開始するには\nAPが<color=#ffa200>{1}</color>足りません。", this._QuestInfo.quest_title, int.Parse(this._QuestInfo.stamina) - this._CurerntStamina < 0 ? "0" : (int.Parse(this._QuestInfo.stamina) - this._CurerntStamina).ToString());
  }

  public void OnClickClose()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    this.ShowPopup(false);
  }

  public void Reset()
  {
    foreach (GameObject itemObject in this._ApItemGameObject)
      UnityEngine.Object.Destroy(itemObject);
    this._ApItemGameObject.Clear();
  }
}
