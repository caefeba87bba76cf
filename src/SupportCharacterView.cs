/*
 * Manages the support-character screen: a list of slots filled from cached friend-unit info, and
 * an edit panel where a unit is picked for one attribute and posted to the server.
 * OpenEditCharacterPanel stores the attribute ID and, once friend-unit data is cached, calls
 * ListSceneUnitController.Refresh. EditListPanelsInitialize takes a sorted unit list, filters it
 * by attribute and builds the item grid through RefreshContentView. Tapping an item selects it and
 * swaps in that unit's voice cue sheet; OnSetButton posts the choice. The common back button is
 * rebound at each step, and closing hands control to the profile or friend view according to the
 * active scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Manager;

//Singleton
public class SupportCharacterView : SingletonMonoBehaviourFast<SupportCharacterView>{

	[SerializeField]
	private GameObject _supportCharaListPanel;
	[SerializeField]
	private GameObject _supportCharaEditPanel;
	/// <summary>
	/// Slot objects of the list view, each carrying a SupportCharacterSelectPanel that the
	/// Open...List methods fill.
	/// </summary>
	[SerializeField]
	private List<GameObject> _supportCharaObjectList;

	[SerializeField]
	private GameObject _sortPanel;
	[SerializeField]
	private GameObject _contents;
	[SerializeField]
	private GameObject _selectPanel;
	/// <summary>
	/// The single live copy of _selectPanel made by SetSelectPanel; the serialized template itself
	/// is only cloned.
	/// </summary>
	private GameObject _selectPanelBackup;
	[SerializeField]
	private GameObject _nowSettingPanel;
	private GameObject _nowSettingPanelBackup;

	[SerializeField]
	private GameObject _attributeIcon;
	[SerializeField]
	private GameObject _unitNumberRateText;

	[SerializeField]
	private GameObject _parameterAttributeIcon;
	[SerializeField]
	private GameObject _level;
	[SerializeField]
	private GameObject _hp;
	[SerializeField]
	private GameObject _atk;

	[SerializeField]
	private GameObject _unitStatus;

	[SerializeField]
	private GameObject _statusParameter;
	[SerializeField]
	private GameObject _characterParameterPanel;

	[SerializeField]
	private GameObject _editEjectButton;

	[SerializeField]
	private GameObject _editSetButton;

	[SerializeField]
	private GameObject _setSupportCharaPopupPanel;
	[SerializeField]
	private GameObject _setSupportCharaIcon;
	[SerializeField]
	private GameObject _setSupportCharaNameText;



	[SerializeField]
	private GameObject _selectCharacterPanelImage;
	[SerializeField]
	private GameObject _selectCharacterFullImage;

	/// <summary>
	/// Attribute ID kept as a string and set by OpenEditCharacterPanel, where 9 marks the
	/// all-attribute case. Readers that use int.Parse throw while it is still empty.
	/// </summary>
	public string _attributeID = string.Empty;

	public List<Entity.UnitEntity.UnitInfo> _sortedUnitList = null;

	public Entity.UnitEntity.UnitInfo _selectCharaInfo;

	/// <summary>
	/// Unit ID whose voice cue sheet is currently registered; empty means none.
	/// </summary>
	private string lastPlayVoiceId  = string.Empty;

	/// <summary>
	/// Moves the selection marker: destroys the previous copy, then clones the template under
	/// rect_transform at 2x scale, centered, and last among its siblings so it draws on top. Only
	/// one marker exists at a time.
	/// </summary>
	public void SetSelectPanel(RectTransform rect_transform){
		if(this._selectPanelBackup != null){
			Destroy(this._selectPanelBackup);
		}
		GameObject buffer = GameObject.Instantiate(this._selectPanel) as GameObject;
		buffer.SetActive(true);
		buffer.transform.SetParent(rect_transform ,false);
		buffer.transform.localScale = new Vector3(2f,2f,1.0f);
		buffer.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		buffer.transform.SetAsLastSibling();
		this._selectPanelBackup = buffer;
	}
	/// <summary>
	/// Same one-copy pattern as SetSelectPanel, for the marker on the unit that is currently set.
	/// </summary>
	public void SetNowSettingPanel(RectTransform rect_transform){
		if(this._nowSettingPanelBackup != null){
			Destroy(this._nowSettingPanelBackup);
		}
		GameObject buffer = GameObject.Instantiate(this._nowSettingPanel) as GameObject;
		buffer.SetActive(true);
		buffer.transform.SetParent(rect_transform ,false);
		buffer.transform.localScale = new Vector3(2f,2f,1.0f);
		buffer.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		buffer.transform.SetAsLastSibling();
		this._nowSettingPanelBackup = buffer;
	}

	public void ChangeSetButton(bool flag){
		this._editSetButton.SetActive(flag);

	}

	/// <summary>
	/// True for attribute ID 9, the case in which RefreshContentView matches slot entries of
	/// attribute 9 by unit ID alone.
	/// </summary>
	public bool IsAttributeNon{
		get{
			return int.Parse(_attributeID) == 9;
		}
	}

	public void OpenSupportCharacterList(){
		this._supportCharaEditPanel.SetActive(false);
		this._supportCharaListPanel.SetActive(true);

		// Each slot is first reset with Init(null), then offered each friend unit in order until
		// Init returns true. A slot that accepts none stays reset, and missing data leaves every
		// slot reset.
		foreach(GameObject listViewObject in this._supportCharaObjectList){
			SupportCharacterSelectPanel selectPanel = listViewObject.GetComponent<SupportCharacterSelectPanel>();

			selectPanel.Init (null);

			if(Entity.ApiCommonDto.userFriendUnitInfo != null && Entity.ApiCommonDto.userFriendUnitInfo.friend_unit_list != null){
				for( int i = 0; i < Entity.ApiCommonDto.userFriendUnitInfo.friend_unit_list.Count; i++){
					Entity.UserProfileDto.UserProfileUnitInfo userProfileUnitInfo = Entity.ApiCommonDto.userFriendUnitInfo.friend_unit_list[i];
					if( selectPanel.Init(userProfileUnitInfo)){
						break;						
					}
				}
			}
		}
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(true);
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonAction(SupportCharacterViewClose);
	}

	/// <summary>
	/// Same as OpenSupportCharacterList but reads userFriendDetail; the back button still closes
	/// the whole view.
	/// </summary>
	public void OpenFriendSupportCharacterList(){
		this._supportCharaEditPanel.SetActive(false);
		this._supportCharaListPanel.SetActive(true);

		foreach(GameObject listViewObject in this._supportCharaObjectList){
			SupportCharacterSelectPanel selectPanel = listViewObject.GetComponent<SupportCharacterSelectPanel>();
			selectPanel.Init (null);
			if(Entity.ApiCommonDto.userFriendDetail != null && Entity.ApiCommonDto.userFriendDetail.friend_unit_list != null){
				for( int i = 0; i < Entity.ApiCommonDto.userFriendDetail.friend_unit_list.Count; i++){									
					if( selectPanel.Init(Entity.ApiCommonDto.userFriendDetail.friend_unit_list[i])){
						break;						
					}
				}
			}
		}
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(true);
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonAction(SupportCharacterViewClose);
	}

	public void OpenEditCharacterPanel(string attribute){

		this._attributeID = attribute;

		// Fetches friend-unit data first when it is not cached, so the edit grid can mark the unit
		// already set.
		if(Entity.ApiCommonDto.userFriendUnitInfo == null){
			GetComponent<UserFriendUnitListApi>().SetSuccessApiCallBack(OpenEditCharacterPanelApiCallBack);
			GetComponent<UserFriendUnitListApi>().PostData();
		}else{
			OpenEditCharacterPanelApiCallBack();
		}
	}

	public void OpenEditCharacterPanelApiCallBack(){
		GetComponent<ListSceneUnitController>().Refresh();
	}

	public void EditListPanelsInitialize(List<Entity.UnitEntity.UnitInfo> sorted_unit_list){
		// For 9, every attribute toggle is turned on and the list is used as given. Otherwise only
		// that attribute's toggle is turned on, and units are kept by string equality of
		// attribute_id; for example, with ID "3" only units whose attribute_id is "3" remain, and
		// the count label shows how many.
		if(int.Parse(this._attributeID) == 9){ //全体検索
			SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.AllAttributeFlag(true);

			this._sortedUnitList = sorted_unit_list;
		}else{
			SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.AllAttributeFlag(false);
			Toggle buffer = SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.GetAttributeToggle(int.Parse(this._attributeID));
			buffer.isOn = true;

			List<Entity.UnitEntity.UnitInfo> bufferSortList = new List<Entity.UnitEntity.UnitInfo>();

			foreach( var unit in sorted_unit_list){
				if(unit.attribute_id == this._attributeID){
					bufferSortList.Add(unit);
				}
			}
			this._sortedUnitList = bufferSortList;
		}

		// Selection is cleared before RefreshContentView, which sets it again if the grid contains
		// the unit already set.
		this._selectCharaInfo = null;
		RefreshContentView(this._sortedUnitList);
		_supportCharaEditPanel.SetActive(true);
		_statusParameter.SetActive(false);
		_supportCharaListPanel.SetActive(false);

		if(this._sortPanel != null){
			this._sortPanel.SetActive(false);
		}

		//戻る動作を上書き
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(true);
		// Back from the edit panel returns to the slot list rather than closing the view.
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonAction(() => OpenSupportCharacterList() );

		_attributeIcon.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/Common/AttributeAtlas", "global_attribute_" + this._attributeID);
		_unitNumberRateText.GetComponent<Text>().text = this._sortedUnitList.Count.ToString();
	}

	private void RefreshContentView(List<Entity.UnitEntity.UnitInfo> unit_list){
		// Sorts and filters through the filter controller under the ProfileChara key, then
		// rebuilds the item data from scratch with running indices.
		var sorted_state = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetDataListSortAndFilter("ProfileChara", unit_list);

		ItemViewOnUpdateItem onUpdateItem = this._contents.GetComponent<ItemViewOnUpdateItem>();

		ItemViewToggleStatusType toggleStatusType = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetToggleStatusType();
		onUpdateItem.ClearItemData();
		int indx = 0;

		foreach( var unit in sorted_state){


			ItemViewOnUpdateItem.ItemData item = new ItemViewOnUpdateItem.ItemData();

			item.unitInfo = unit;
			item.toggleStatusType = toggleStatusType;

			bool isSelected = false;

			// A unit counts as already set if some slot entry holds it. For attribute 9, the entry
			// must be the 9 slot with the same unit_id. Otherwise, the entry must come from a
			// non-9 slot and match both the unit's attribute and its unit_id. Several matches just
			// keep the flag true.
			if( Entity.ApiCommonDto.userFriendUnitInfo.friend_unit_list != null){
			foreach(Entity.UserProfileDto.UserProfileUnitInfo info in Entity.ApiCommonDto.userFriendUnitInfo.friend_unit_list){
				//NoSetter
				if(SupportCharacterView.Instance.IsAttributeNon){
					if(info.attribute_id == 9.ToString() && info.unit_info.unit_id == unit.unit_id){
						isSelected = true;
					}
				}else{
					//Normal
					if(info.attribute_id != 9.ToString() && info.unit_info.attribute_id == unit.attribute_id && info.unit_info.unit_id == unit.unit_id){
						isSelected = true;
					}
				}
			}

			}

			item.RefreshEvent = (ItemData) => {
				
			};

			// The lambda captures this iteration's unit and isSelected. A tap selects that unit,
			// enables the set button only when the unit is not already set, and loads its voice.
			item.ToggleEvent = (isOn)=>{
				SingletonMonoBehaviourFast<SupportCharacterView>.Instance.SelectCharaIcon(unit);
				SingletonMonoBehaviourFast<SupportCharacterView>.Instance.ChangeSetButton(!isSelected);

				RegisterVoice(unit.unit_id);
			};


			// Pre-toggles the unit already set and selects it with the set button hidden. If
			// nothing matches, _selectCharaInfo stays null.
			if(isSelected){
				item.SetToggleFlag(true);
				SingletonMonoBehaviourFast<SupportCharacterView>.Instance.SelectCharaIcon(unit);
				SingletonMonoBehaviourFast<SupportCharacterView>.Instance.ChangeSetButton(false);
			}


			onUpdateItem.AddItemData(indx,item);

			indx++;
		}
		onUpdateItem.CreateList(ItemViewOnUpdateItem.Type.Unit, 5, 1, string.Empty);
		
	}
	
	/// <summary>
	/// Null hides the status view; otherwise the status view is filled with the unit and shown.
	/// </summary>
	public void SelectCharaIcon(Entity.UnitEntity.UnitInfo info){
		this._selectCharaInfo = info;
		
		if(info != null){
			this._unitStatus.GetComponent<UnitItemView>().setUnitData(info);
			this._unitStatus.GetComponent<UnitItemView>().Refresh();
		}

		this._unitStatus.SetActive(!(info == null));
	}
	

	
	/// <summary>
	/// Does nothing without a selection. Posts the attribute ID and unit ID, then plays cue 1 of
	/// the voice sheet of the last unit tapped.
	/// </summary>
	public void OnSetButton(){
		if(this._selectCharaInfo != null){

			if(!ClickManager.Instance.isClickEvent()){
				return;
			}
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

			GetComponent<UserFriendUnitApi>().PostData(this._attributeID, this._selectCharaInfo.unit_id);

			PlayVoice();
		}
	}

	/// <summary>
	/// Returns to the slot list and refills it from the cached friend-unit info.
	/// </summary>
	public void UserFriendUnitApiCallBack(){
		_supportCharaEditPanel.SetActive (false);
		_supportCharaListPanel.SetActive (true);
		OpenSupportCharacterList();
	}

	/// <summary>
	/// Hides both panels and the back button, then tells the owning view to restore itself, chosen
	/// by the active scene name. In any other scene, no view is notified.
	/// </summary>
	public void SupportCharacterViewClose(){
		
		
		//対象の画面が閉じてから次の画面が開くように調整
		this._supportCharaEditPanel.SetActive(false);
		this._supportCharaListPanel.SetActive(false);

		if(this._sortPanel != null){
			this._sortPanel.SetActive(false);
		}
		
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(false);

		

		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SCENE_PROFILE") {
			SingletonMonoBehaviourFast<ProfileView>.Instance.SupportCharacterPanelClose();
		} else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SCENE_FRIEND") {
			SingletonMonoBehaviourFast<FriendView>.Instance.CloseSupportCharacterPanel();
		}
	}

	public void OnSortPanelOpen(){
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

		if(this._sortPanel != null){
			this._sortPanel.SetActive(true);
		}
	}
	public void OnSortPanelClose(){
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);
		
		if(this._sortPanel != null){
			this._sortPanel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Replaces the edit panel with the parameter panel for the current selection.
	/// </summary>
	public void OnCharacterParameterPanelOpen(){
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		this._supportCharaEditPanel.SetActive(false);
		_characterParameterPanel.GetComponent<DetailControl>().ActiveParameter( _selectCharaInfo);
		_characterParameterPanel.SetActive(true);
	}

	/// <summary>
	/// Plays the sound and rebinds the back button to the slot list; the parameter panel's
	/// visibility is not changed here.
	/// </summary>
	public void OnCharacterParameterPanelClose(){
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(true);
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonAction(() => OpenSupportCharacterList() );
	}

	/// <summary>
	/// Keeps at most one unit voice cue sheet registered: a new ID unregisters the previous sheet
	/// before registering its own, and the same ID again does nothing. Sheet names are the prefix
	/// plus the unit ID.
	/// </summary>
	public void	RegisterVoice( string voiceId){
		if(lastPlayVoiceId != voiceId){

			if(lastPlayVoiceId != string.Empty){
				SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + lastPlayVoiceId);
			}

			lastPlayVoiceId = voiceId;

			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet("CS-SE-Unit" + lastPlayVoiceId);
		}
	}

	/// <summary>
	/// With no voice registered, the cue sheet name is just the bare prefix.
	/// </summary>
	public void PlayVoice(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.UNIT, "CS-SE-Unit" + lastPlayVoiceId, 1);
	}

	/// <summary>
	/// Unregisters the held voice sheet when this view is destroyed.
	/// </summary>
	public void OnDestroy(){
		if(lastPlayVoiceId != string.Empty){
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + lastPlayVoiceId);
		}
	}
}
