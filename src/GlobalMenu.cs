using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/**
 * @class GlobalMenu
 * @brief Global menu.
 */
public class GlobalMenu : SingletonMonoBehaviourFast<GlobalMenu>
{
	/************************************************************************************
	 *     Serialize Field
	 ************************************************************************************/
	/* SerializeField Declaration---------------------------------- */
	[SerializeField]
	private GameObject _MenuCollider;
	[SerializeField]
	private GameObject _QuestSelectView;
	[SerializeField]
	private GameObject _NewsView;
	[SerializeField]
	private GameObject _OptionView;
	[SerializeField]
	private GameObject _MenuBadge, _NewsBadge, _PresentBadge, _MissionBadge, _FriendBadge;
	[SerializeField]
	private GameObject _DummyButton;
	[SerializeField]
	private GameObject _DebugButton;

	/************************************************************************************
	 *     Private Field
	 ************************************************************************************/

	/* Private Declaration------------------------------------------ */
	private bool isOpenMenu = false;

	/************************************************************************************
	 *     Start
	 ************************************************************************************/
	void Start()
	{
		if(_DebugButton != null)
		{
			_DebugButton.SetActive(false);
			_DummyButton.SetActive(true);
		}
		else{
			_DummyButton.SetActive(true);
		}
	}

	/************************************************************************************
	 *     Custom Method
	 ************************************************************************************/
	public void SetBadge()
	{
		if(0 < Entity.ApiCommonDto.newsCount + Entity.ApiCommonDto.presentCount + Entity.ApiCommonDto.missionCount + Entity.ApiCommonDto.friendApplyCount)
		{
			_MenuBadge.SetActive(true);
			if(0 < Entity.ApiCommonDto.newsCount)
			{
				_NewsBadge.SetActive(true);
			}
			else
			{
				_NewsBadge.SetActive(false);
			}
			if(0 < Entity.ApiCommonDto.presentCount)
			{
				_PresentBadge.SetActive(true);
			}
			else
			{
				_PresentBadge.SetActive(false);
			}
			if(0 < Entity.ApiCommonDto.missionCount)
			{
				_MissionBadge.SetActive(true);
			}
			else
			{
				_MissionBadge.SetActive(false);
			}
			if(0 < Entity.ApiCommonDto.friendApplyCount)
			{
				_FriendBadge.SetActive(true);
			}
			else
			{
				_FriendBadge.SetActive(false);
			}
		}
		else
		{
			_MenuBadge.SetActive(false);
			_NewsBadge.SetActive(false);
			_PresentBadge.SetActive(false);
			_MissionBadge.SetActive(false);
			_FriendBadge.SetActive(false);
		}
	}

	public void OnMenu()
	{
		if (isOpenMenu == false) {
			isOpenMenu = true;
			this.gameObject.GetComponents<uTools.uTweenPosition>() [0].ResetToBeginning ();
			this.gameObject.GetComponents<uTools.uTweenPosition>() [0].Play (true);
		} else {
			isOpenMenu = false;
			_MenuCollider.SetActive(false);
			this.gameObject.GetComponents<uTools.uTweenPosition>() [1].ResetToBeginning ();
			this.gameObject.GetComponents<uTools.uTweenPosition>() [1].Play (true);
		}
	}

	public void OnSlideFinish()
	{
		_MenuCollider.SetActive (true);
	}

	public void OnQuestSelectMenu()
	{
		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		Entity.ApiCommonDto._questBackFlag = false;
		_QuestSelectView.SetActive(true);
	}

	public void OnQuestSelectBackground()
	{
		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		_QuestSelectView.SetActive(false);
	}

	public void OnQuest()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		//クエスト一覧からの遷移はtypeを1
		Entity.ApiCommonDto.questViewTypeId = 1;

		NextSceneManager._nextSceneName = "SCENE_QUEST";
		NextSceneManager.Instance.NextView ();
	}

	public void OnSpQuest()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		//スペシャルクエスト一覧から戻るボタンからの遷移はtypeを3
		Entity.ApiCommonDto.questViewTypeId = 3;

		NextSceneManager._nextSceneName = "SCENE_QUEST";
		NextSceneManager.Instance.NextView ();
	}

	public void OnEvent()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		//イベント一覧から戻るボタンからの遷移はtypeを2
		Entity.ApiCommonDto.questViewTypeId = 2;

		NextSceneManager._nextSceneName = "SCENE_QUEST";
		NextSceneManager.Instance.NextView ();
	}

	public void OnParty()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		NextSceneManager._nextSceneName = "SCENE_DECK";
		NextSceneManager.Instance.NextView ();
	}

	public void OnCustom(int linkTypeId = 6)
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		Entity.ApiCommonDto.customViewType = linkTypeId;
		NextSceneManager._nextSceneName = "SCENE_STRENGTH";
		NextSceneManager.Instance.NextView ();
	}

	public void OnNews()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		if(!_NewsView.activeSelf){
			_OptionView.SetActive (false);
			_NewsView.SetActive (true);
			_NewsView.GetComponent<NewsView>().Init(NewsView.NEWS_TYPE_ID.NEWS_AND_UPDATE);
			if(isOpenMenu == true)
			{
				OnMenu ();
			}
		}
	}

	public void OnOption()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		if(!_OptionView.activeSelf){
			_NewsView.SetActive (false);
			_OptionView.SetActive (true);
			_OptionView.GetComponent<SettingView>().Init();
			OnMenu ();
		}
	}

	public void OnPresent()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);

		NextSceneManager._nextSceneName = "SCENE_PRESENT";
		NextSceneManager.Instance.NextView();
	}

	public void OnMission()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);

		NextSceneManager._nextSceneName = "SCENE_MISSION";
		NextSceneManager.Instance.NextView();
	}

	public void OnFriend()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);

		NextSceneManager._nextSceneName = "SCENE_FRIEND";
		NextSceneManager.Instance.NextView();
	}

	public void OnProfile()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		NextSceneManager._nextSceneName = "SCENE_PROFILE";
		NextSceneManager.Instance.NextView ();
	}

	public void OnList()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		NextSceneManager._nextSceneName = "SCENE_LIST";
		NextSceneManager.Instance.NextView ();
	}

	public void OnHelp()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		NextSceneManager._nextSceneName = "SCENE_HELP";
		NextSceneManager.Instance.NextView ();
	}

	public void OnGacha()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		Entity.ApiCommonDto.gachaViewType = 1;
		NextSceneManager._nextSceneName = "SCENE_GACHA";
		NextSceneManager.Instance.NextView ();
	}

	public void OnShop()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		Entity.ApiCommonDto.gachaViewType = 2;
		NextSceneManager._nextSceneName = "SCENE_GACHA";
		NextSceneManager.Instance.NextView ();
	}

	public void OnCollection()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		NextSceneManager._nextSceneName = "SCENE_COLLECTION";
		NextSceneManager.Instance.NextView ();
	}

	public void OnStart()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		NextSceneManager._nextSceneName = "SCENE_START";
		NextSceneManager.Instance.NextView ();
	}

	public void OnStoryDebugInput()
	{
		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		GameObject storyObj = (GameObject)Instantiate(Resources.Load("Prefab/Common/StoryIdInputView") as GameObject);
		storyObj.transform.SetParent(this.gameObject.transform, false);
		storyObj.GetComponent<RectTransform>().localPosition = new Vector3(-900, 0f, 0f);
	}

	public void OnStoryDebug(string storyId = "")
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		if(storyId == string.Empty)
		{
			CommonLoading.Instance.SystemPopup("確認", "Set StoryId", delegate{Entity.ApiCommonDto.PopupCancel();}, null, true, "OK", "キャンセル");
		}
		else
		{
			Entity.ApiCommonDto._storyId = storyId;
			Entity.ApiCommonDto._storyToSceneName = "SCENE_HOME";

			NextSceneManager._nextSceneName = "SCENE_STORY";
			NextSceneManager.Instance.NextView ();
		}
	}

	public void OnBattleDebug()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif

		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);
		Entity.ApiCommonDto._questId = "100101";
		Entity.ApiCommonDto._deckId = "1";
		Entity.ApiCommonDto._friendUserId = "0";
		Entity.ApiCommonDto._friendUnitId = "0";
		Entity.ApiCommonDto._ticketFlag = "0";

		NextSceneManager._nextSceneName = "SCENE_BATTLE";
		NextSceneManager.Instance.NextView ();
	}
}
