/*
 * Lists support candidates for one attribute. Init and OnClickElement reset the list, set
 * _ElementType, build buttons from ApiCommonDto.userQuestInfo.friend_unit_list and highlight the
 * matching attribute tab. Friend buttons and a trailing no-support button are cloned from
 * templates under a shared parent and kept in _SupportSelectList, so Reset can destroy them before
 * each rebuild.
 */
using System.Collections.Generic;
using Entity;
using static Entity.UserInfoEntity;
using static Entity.UserQuestDto;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestSupportSelectView : SingletonMonoBehaviourFast<QuestSupportSelectView> {
	[SerializeField]
	private GameObject _SupportSelectButton;
	[SerializeField]
	private GameObject _NonSupportSelectButton;
	[SerializeField]
	private GameObject _ParentSupportSelectButton;
	[SerializeField]
	private Text _SelectElementText;
	[SerializeField]
	private List<GameObject> _CurrentElemenList;
	private List<GameObject> _SupportSelectList = new();
	/// <summary>
	/// Starts at 1 and is kept between Init calls that pass null.
	/// </summary>
	public int _ElementType = 1;

	public void Init(QuestInfo userQuestInfo) {
		Reset();
		if (userQuestInfo != null) {
			_ElementType = userQuestInfo.attribute_id;
		}

		SetSupportSelectList();
		SetElementView();
	}

	public void OnClickElement(int elementId) {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		Reset();
		_ElementType = elementId;
		SetSupportSelectList();
		SetElementView();
	}

	public void OnClickNonSupport() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		// Opens party select with no friend, so the friend stays null.
		QuestSceneManager.Instance.ToPartySelectView();
	}

	public void Reset() {
		foreach (GameObject item in _SupportSelectList) {
			Destroy(item);
		}

		_SupportSelectList.Clear();
		_SelectElementText.text = string.Empty;
		// Also hides every attribute tab and clears the label until SetElementView runs.
		foreach (GameObject item in _CurrentElemenList) {
			item.SetActive(false);
		}
	}

	private void SetSupportSelectList() {
		// Uses only the first group whose attribute_id string equals _ElementType, e.g. 3 matches
		// "3"; null groups are skipped, and with no match no buttons are built at all.
		foreach (FriendUnitInfo friendUnitList in ApiCommonDto.userQuestInfo.friend_unit_list) {
			if (friendUnitList == null) {
				continue;
			}

			if (friendUnitList.attribute_id == _ElementType.ToString()) {
				foreach (FriendInfo friendInfo in friendUnitList.friend_list) {
					GameObject obj = Instantiate(_SupportSelectButton);
					obj.transform.SetParent(_ParentSupportSelectButton.transform, false);
					obj.GetComponent<QuestSupportSelectButton>().Init(friendInfo);
					_SupportSelectList.Add(obj);
				}

				// The no-support button comes after the friends and is activated explicitly here.
				GameObject j = Instantiate(_NonSupportSelectButton);
				j.transform.SetParent(_ParentSupportSelectButton.transform, false);
				j.SetActive(true);
				_SupportSelectList.Add(j);
				break;
			}
		}
	}

	private void SetElementView() {
		// Elements without a name (7, 8) show an empty text.
		_SelectElementText.text = CommonConstants.AttributeNameList[_ElementType];
		foreach (GameObject item in _CurrentElemenList) {
			item.SetActive(false);
		}

		// Types 1 to 8 highlight tab _ElementType − 1 (for example 3 highlights 2); type 9 shares
		// tab 6 with type 7.
		if (_ElementType == 9) {
			_CurrentElemenList[6].SetActive(true);
		} else {
			_CurrentElemenList[_ElementType - 1].SetActive(true);
		}
	}
}
