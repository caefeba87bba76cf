/*
 * Fills a reward-receive popup with one cloned rewardItem row per reward under rewardItemParent.
 * Earlier rows are destroyed first, so repeated Init calls don't pile up. Close hands off to
 * QuestSceneManager, which hides the popup.
 */
using System.Collections.Generic;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestRewardRecievePopupView : QuestPopupBase {
	[SerializeField]
	private GameObject rewardItem;
	[SerializeField]
	private GameObject rewardItemParent;
	private List<GameObject> _RewardItemList = new();

	public void Init(Entity.UserQuestDto.UserQuestEventReward userQuestEventReward) {
		Reset();
		foreach (Entity.RewardEntity.RewardInfo rewardInfo in userQuestEventReward.reward_list) {
			GameObject obj = Instantiate(rewardItem);
			obj.transform.SetParent(rewardItemParent.transform, false);
			obj.SetActive(true);
			// file_type_id picks the icon setter; any other id leaves the template's icon
			// unchanged, but the row still gets its count and is listed.
			switch (rewardInfo.file_type_id) {
				case 40:
					obj.GetComponent<CommonIconView>().SetItemIcon(rewardInfo.image_id, rewardInfo.rarity);
					break;
				case 30:
					obj.GetComponent<CommonIconView>().SetWeaponIcon(rewardInfo.image_id, rewardInfo.rarity, rewardInfo.attribute_id);
					break;
				case 10:
					obj.GetComponent<CommonIconView>()
						.SetUnitIcon(rewardInfo.image_id, rewardInfo.rarity, rewardInfo.attribute_id);
					break;
				default:
					break;
			}

			// The template needs a child named "Score" with a Text; reward_count is shown as
			// given.
			obj.transform.Find("Score").GetComponent<Text>().text = rewardInfo.reward_count;
			_RewardItemList.Add(obj);
		}
	}

	public void OnClickClose() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		QuestSceneManager.Instance.ToEventRewardRecieveView(false);
	}

	/// <summary>
	/// Destroy removes objects at the end of the frame, while the list is emptied at once so new
	/// rows start from an empty list.
	/// </summary>
	private void Reset() {
		foreach (GameObject item in _RewardItemList) {
			Destroy(item);
		}

		_RewardItemList.Clear();
	}
}
