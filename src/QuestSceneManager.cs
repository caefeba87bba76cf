/*
 * Runs the quest scene. Start sets up sound cue sheets and the base BGM, then branches on
 * ApiCommonDto.questViewTypeId: 1 shows the chapter map, and any other value shows the event
 * screen, each built from preloaded ApiCommonDto data, with an error popup if that data is
 * missing. The To* and BackTo* methods toggle panel objects, call Init on the matching singleton
 * view and register the next back action through ShowBackButton. Choices made along the way
 * (quest, friend, user info) are kept in public fields that later views and popups read. When
 * ApiCommonDto._questBackFlag is set, Start restores the quest group title and calls UserQuestApi
 * instead of opening a view.
 */
using System.Linq;
using Entity;
using static Entity.UserInfoEntity;
using static Entity.UserQuestDto;
using Manager;
using uTools;
using UnityEngine;
using UnityEngine.Events;

public class QuestSceneManager : SingletonMonoBehaviourFast<QuestSceneManager> {
	[SerializeField]
	private GameObject _FrontScreen;
	[SerializeField]
	private GameObject _QuestBg;
	[SerializeField]
	private GameObject _QuestBgBlur;
	[SerializeField]
	private GameObject _QuestEventBg;
	[SerializeField]
	private GameObject _QuestMapView;
	[SerializeField]
	private GameObject _QuestEventView;
	[SerializeField]
	private GameObject _QuestEventDetailView;
	[SerializeField]
	private GameObject _QuestListView;
	[SerializeField]
	private GameObject _QuestSupportSelectView;
	[SerializeField]
	private GameObject _QuestPartySelectView;
	[Header("ポップアップ")]
	[SerializeField]
	private GameObject _QuestApShortPopupView;
	[SerializeField]
	private GameObject _QuestEventRankingPopupView;
	[SerializeField]
	private GameObject _QuestEventRewardPopupView;
	[SerializeField]
	private GameObject _QuestEventDescriptionPopupView;
	[SerializeField]
	private GameObject _QuestEventRewardRecievePopupView;
	public string _SelectChapterId;
	public QuestGroupInfo _QuestGroupInfo;
	public UserInfo _UserInfo;
	public QuestInfo _QuestInfo;
	public FriendInfo _FriendInfo;

	private void Start() {
		// Shared game objects are created before any sound or view setup.
		GameObjectManager.Instance.CreateGameObject();

		// Registers the other-SE and base-BGM cue sheets, drops the story and battle BGM sheets,
		// then starts the base BGM in a coroutine.
		CriSoundManager.Instance.RegisterCueSheet("CS-SE-Other");
		CriSoundManager.Instance.RemoveCueSheet("CS-BGM-Story");
		CriSoundManager.Instance.RemoveCueSheet("CS-BGM-Battle");
		CriSoundManager.Instance.RemoveCueSheet("CS-BGM-BattleNormal");
		CriSoundManager.Instance.RemoveCueSheet("CS-BGM-BattleBoss");
		CriSoundManager.Instance.RemoveCueSheet("CS-BGM-BattleEvent");
		CriSoundManager.Instance.RegisterCueSheet("CS-BGM-Base");
		StartCoroutine(CriSoundManager.Instance.BGMRegistToPlay("CS-BGM-Base", 3001));

		if (ApiCommonDto.questViewTypeId == 1) {
			// Missing map data shows an error popup with ApiCommonDto.DataLoadError as its
			// callback, and Start returns before the header or any view is built.
			if (ApiCommonDto.userQuestMapInfo == null) {
				CommonLoading.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
					ApiCommonDto.DataLoadError);
				return;
			}

			GlobalMenu.Instance.SetBadge();
			CommonHeader.Instance.CreateHeader(ApiCommonDto.userQuestMapInfo.user_info);
			_UserInfo = ApiCommonDto.userQuestMapInfo.user_info;
			// PlayerPrefs keeps the last chapter under "quest_chapter_id"; the default is an empty
			// string if it was never saved.
			_SelectChapterId = PlayerPrefs.GetString("quest_chapter_id", string.Empty);
			if (string.IsNullOrEmpty(_SelectChapterId)) {
				// Picks the last map in list order whose open_flag is "1"; at least one map must
				// be open for mapInfo to be non-null.
				MapInfo mapInfo = ApiCommonDto.userQuestMapInfo.map_list.Where(mapList => mapList.open_flag == "1").LastOrDefault();
				PlayerPrefs.SetString("quest_chapter_id", mapInfo.chapter_id);
				PlayerPrefs.Save();
				_SelectChapterId = mapInfo.chapter_id;
			}

			_QuestBg.SetActive(true);
			_QuestBgBlur.SetActive(false);
			_QuestEventBg.SetActive(false);
			LoadMapBg(_SelectChapterId);

			// Returning case: the flag is cleared, the matching group's title and schedule are
			// copied, and UserQuestApi posts; the map view is not activated here.
			if (ApiCommonDto._questBackFlag) {
				ApiCommonDto._questBackFlag = false;
				// Stops at the first matching group id; if none matches, _QuestGroupInfo keeps its
				// earlier values.
				foreach (QuestGroupInfo questGroup in ApiCommonDto.userQuestMapInfo.quest_group_list) {
					if (ApiCommonDto._questGroupId == questGroup.quest_group_id) {
						_QuestGroupInfo.title = questGroup.title;
						_QuestGroupInfo.open_schedule = questGroup.open_schedule;
						break;
					}
				}

				GetComponent<UserQuestApi>().PostData();
			} else {
				// The fade tween restarts from the beginning only while the front screen is still
				// active; FrontScreenFinish turns it off.
				if (_FrontScreen.activeSelf) {
					_FrontScreen.GetComponent<uTweenColor>().ResetToBeginning();
					_FrontScreen.GetComponent<uTweenColor>().Play();
				}

				_QuestMapView.SetActive(true);
				QuestMapView.Instance.Init();
			}
		} else {
			if (ApiCommonDto.userQuestEventInfo == null) {
				CommonLoading.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
					ApiCommonDto.DataLoadError);
				return;
			}

			GlobalMenu.Instance.SetBadge();
			CommonHeader.Instance.CreateHeader(ApiCommonDto.userQuestEventInfo.user_info);
			_UserInfo = ApiCommonDto.userQuestEventInfo.user_info;
			_QuestBg.SetActive(false);
			_QuestBgBlur.SetActive(false);
			_QuestEventBg.SetActive(true);

			// In event mode the flag is not cleared here, so a later ToEventDetailView call
			// forwards to ToQuestListView, which clears it.
			if (ApiCommonDto._questBackFlag) {
				foreach (QuestGroupInfo questGroup in ApiCommonDto.userQuestEventInfo.quest_group_list) {
					if (ApiCommonDto._questGroupId == questGroup.quest_group_id) {
						_QuestGroupInfo.title = questGroup.title;
						_QuestGroupInfo.open_schedule = questGroup.open_schedule;
						break;
					}
				}

				GetComponent<UserQuestApi>().PostData();
			} else {
				if (_FrontScreen.activeSelf) {
					_FrontScreen.GetComponent<uTweenColor>().ResetToBeginning();
					_FrontScreen.GetComponent<uTweenColor>().Play();
				}

				_QuestEventView.SetActive(true);
				QuestEventView.Instance.Init(true);
			}
		}
	}

	/// <summary>
	/// After stamina recovery, the party select values are refreshed.
	/// </summary>
	public void CallbackUserStaminaRecovery() {
		QuestPartySelectView.Instance.UpdateParams();
	}

	/// <summary>
	/// Once the front screen is off, the activeSelf checks skip the tween restarts.
	/// </summary>
	public void FrontScreenFinish() {
		_FrontScreen.SetActive(false);
	}

	public void ToQuestListView() {
		// Clearing the flag here lets later ToEventDetailView calls open the detail view normally.
		ApiCommonDto._questBackFlag = false;
		_QuestBgBlur.SetActive(true);
		_QuestMapView.SetActive(false);
		_QuestEventView.SetActive(false);
		_QuestEventDetailView.SetActive(false);
		_QuestListView.SetActive(true);
		QuestListView.Instance.Init();
		if (_FrontScreen.activeSelf) {
			_FrontScreen.GetComponent<uTweenColor>().ResetToBeginning();
			_FrontScreen.GetComponent<uTweenColor>().Play();
		}

		// The back target is the map in map mode; in event mode it is the detail view when
		// event_open_flag is non-empty, otherwise the event view.
		if (ApiCommonDto.questViewTypeId == 1) {
			ShowBackButton(BackToMapView);
		} else {
			if (!string.IsNullOrEmpty(ApiCommonDto.userQuestInfo.event_info.event_open_flag)) {
				ShowBackButton(BackToEventDetailView);
			} else {
				ShowBackButton(BackToEventView);
			}
		}
	}

	public void ToSupportSelectView(QuestInfo questInfo) {
		// Stored for ToPartySelectView and ToApShortView, which pass it on.
		_QuestInfo = questInfo;
		_QuestListView.SetActive(false);
		_QuestSupportSelectView.SetActive(true);
		QuestSupportSelectView.Instance.Init(questInfo);
		ShowBackButton(BackToListView);
	}

	/// <summary>
	/// friendInfo stays null when no support is chosen, as OnClickNonSupport calls this without an
	/// argument.
	/// </summary>
	public void ToPartySelectView(FriendInfo friendInfo = null) {
		_QuestSupportSelectView.SetActive(false);
		_QuestPartySelectView.SetActive(true);
		_FriendInfo = friendInfo;
		QuestPartySelectView.Instance.Init(ApiCommonDto.userQuestInfo, _QuestInfo, _FriendInfo, _UserInfo);
		ShowBackButton(BackToSupportSelectView);
	}

	public void ToEventDetailView() {
		// While the back flag is still set, the list is shown instead of the detail view.
		if (ApiCommonDto._questBackFlag) {
			ToQuestListView();
			return;
		}

		_QuestListView.SetActive(false);
		_QuestEventView.SetActive(false);
		_QuestEventDetailView.SetActive(true);
		QuestEventDetailView.Instance.Init();
		ShowBackButton(BackToEventView);
	}

	public void ToApShortView(bool isActive) {
		if (isActive) {
			_QuestApShortPopupView.GetComponent<QuestApShortPopupView>().ShowPopup(true);
			_QuestApShortPopupView.GetComponent<QuestApShortPopupView>()
				.Init(_QuestInfo, ApiCommonDto.userQuestInfo.item_list, _UserInfo);
		} else {
			// Closing the short-AP popup calls Init on party select again with the stored quest,
			// friend and user, so it shows current values.
			_QuestApShortPopupView.GetComponent<QuestApShortPopupView>().ShowPopup(false);
			QuestPartySelectView.Instance.Init(ApiCommonDto.userQuestInfo, _QuestInfo, _FriendInfo, _UserInfo);
		}
	}

	public void ToEventRankingView(bool isActive) {
		if (isActive) {
			// Each popup is shown before its Init runs; hiding only toggles visibility.
			_QuestEventRankingPopupView.GetComponent<QuestEventRankingPopupView>().ShowPopup(true);
			_QuestEventRankingPopupView.GetComponent<QuestEventRankingPopupView>().Init(ApiCommonDto.userQuestInfo.event_info);
		} else {
			_QuestEventRankingPopupView.GetComponent<QuestEventRankingPopupView>().ShowPopup(false);
		}
	}

	public void ToEventRewardView(bool isActive) {
		if (isActive) {
			_QuestEventRewardPopupView.GetComponent<QuestEventRewardPopupView>().ShowPopup(true);
			_QuestEventRewardPopupView.GetComponent<QuestEventRewardPopupView>().Init(ApiCommonDto.userQuestInfo.event_info);
		} else {
			_QuestEventRewardPopupView.GetComponent<QuestEventRewardPopupView>().ShowPopup(false);
		}
	}

	public void ToEventDescriptionView(bool isActive) {
		if (isActive) {
			_QuestEventDescriptionPopupView.GetComponent<QuestEventDescriptionPopupView>().ShowPopup(true);
			_QuestEventDescriptionPopupView.GetComponent<QuestEventDescriptionPopupView>().Init(ApiCommonDto.userQuestInfo);
		} else {
			_QuestEventDescriptionPopupView.GetComponent<QuestEventDescriptionPopupView>().ShowPopup(false);
		}
	}

	public void ToEventRewardRecieveView(bool isActive) {
		if (isActive) {
			_QuestEventRewardRecievePopupView.GetComponent<QuestRewardRecievePopupView>().ShowPopup(true);
			_QuestEventRewardRecievePopupView.GetComponent<QuestRewardRecievePopupView>()
				.Init(ApiCommonDto.userQuestEventRewardInfo);
		} else {
			_QuestEventRewardRecievePopupView.GetComponent<QuestRewardRecievePopupView>().ShowPopup(false);
		}
	}

	/// <summary>
	/// With a null callback the button is shown, but SetBackButtonAction is not called.
	/// </summary>
	public void ShowBackButton(UnityAction callback) {
		CommonMenuView.Instance.SetBackButtonActive(true);
		if (callback != null) {
			CommonMenuView.Instance.SetBackButtonAction(callback);
		}
	}

	/// <summary>
	/// Hides the back button entirely; the event view is initialised with false here, while Start
	/// passes true.
	/// </summary>
	public void BackToEventView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_QuestEventView.SetActive(true);
		_QuestListView.SetActive(false);
		_QuestEventDetailView.SetActive(false);
		CommonMenuView.Instance.SetBackButtonActive(false);
		QuestEventView.Instance.Init(false);
	}

	public void BackToEventDetailView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_QuestEventDetailView.SetActive(true);
		_QuestEventView.SetActive(false);
		_QuestListView.SetActive(false);
		CommonMenuView.Instance.SetBackButtonActive(false);
		// The button is hidden, then shown again with BackToEventView as its action.
		ShowBackButton(BackToEventView);
		QuestEventDetailView.Instance.Init();
	}

	/// <summary>
	/// Returning to the map also removes the blurred background that ToQuestListView turned on.
	/// </summary>
	private void BackToMapView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_QuestMapView.SetActive(true);
		_QuestBgBlur.SetActive(false);
		_QuestListView.SetActive(false);
		CommonMenuView.Instance.SetBackButtonActive(false);
		QuestMapView.Instance.Init();
	}

	private void BackToListView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_QuestListView.SetActive(true);
		_QuestSupportSelectView.SetActive(false);
		_QuestEventDetailView.SetActive(false);
		CommonMenuView.Instance.SetBackButtonActive(false);
		// Chooses the same back target as ToQuestListView.
		if (ApiCommonDto.questViewTypeId == 1) {
			ShowBackButton(BackToMapView);
		} else {
			if (!string.IsNullOrEmpty(ApiCommonDto.userQuestInfo.event_info.event_open_flag)) {
				ShowBackButton(BackToEventDetailView);
			} else {
				ShowBackButton(BackToEventView);
			}
		}

		QuestListView.Instance.Init();
	}

	private void BackToSupportSelectView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_QuestSupportSelectView.SetActive(true);
		_QuestPartySelectView.SetActive(false);
		CommonMenuView.Instance.SetBackButtonActive(false);
		ShowBackButton(BackToListView);
		// Passing null keeps the previously selected attribute, because
		// QuestSupportSelectView.Init overwrites _ElementType only for a non-null quest.
		QuestSupportSelectView.Instance.Init(null);
	}

	private void LoadMapBg(string selectChapterId) {
		// Builds the chapter background's content path from the chapter id, then loads the texture
		// into _QuestBg with a new HttpTextureManager tied to this component.
		string path = HttpManager.CreateContentsPath(0, 60, selectChapterId, ".png", "quest");
		new HttpTextureManager(this).LoadTexture(0, path, _QuestBg);
	}
}
