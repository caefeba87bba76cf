/*
 * Two controllers drive a data-copy screen. DataCopyGroupView switches between three child panels
 * (select, info, copy) by toggling their active state, so one of them is visible at a time.
 * Opening the info panel calls DataCopyInfoView.Init, which posts a request through the
 * UserDataEntryApi component on the StartSceneManager object. DataCopyInfoView reads the shared
 * ApiCommonDto.dataCopyInfo to show the ID and the password status, so that data must be filled
 * before SetTrancefarId runs. Setting a password goes through a confirm popup to OnDataPassEntry,
 * which sends the password through UserDataPassApi.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class DataCopyGroupView : SingletonMonoBehaviourFast<DataCopyGroupView> {
	[SerializeField]
	private GameObject _DataCopySelectView;
	[SerializeField]
	private GameObject _DataCopyInfoView;
	[SerializeField]
	private GameObject _DataCopyView;

	public void Init() {
		_DataCopySelectView.SetActive(true);
		_DataCopyInfoView.SetActive(false);
		_DataCopyView.SetActive(false);
	}

	public void OnDataCopyInfoView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_DataCopySelectView.SetActive(false);
		_DataCopyInfoView.SetActive(true);
		_DataCopyView.SetActive(false);
		// The info panel is activated before its Init runs, so the request is sent from an active
		// object.
		_DataCopyInfoView.GetComponent<DataCopyInfoView>().Init();
	}

	public void OnDataCopyView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_DataCopySelectView.SetActive(false);
		_DataCopyInfoView.SetActive(false);
		_DataCopyView.SetActive(true);
	}

	/// <summary>
	/// Hides only the group object and leaves the child panels as they are, unlike CloseView.
	/// </summary>
	public void OnCloseView() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Restores the select panel as the visible child, so the next time the group opens it starts
	/// there; no sound is played.
	/// </summary>
	public void CloseView() {
		gameObject.SetActive(false);
		_DataCopySelectView.SetActive(true);
		_DataCopyInfoView.SetActive(false);
		_DataCopyView.SetActive(false);
	}
}

public class DataCopyInfoView : SingletonMonoBehaviourFast<DataCopyInfoView> {
	[SerializeField]
	private GameObject _TrancefarId;
	[SerializeField]
	private GameObject _PassInput;
	[SerializeField]
	private GameObject _Placeholder;

	public void Init() {
		StartSceneManager.Instance.GetComponent<UserDataEntryApi>().PostData();
	}

	public void SetTrancefarId() {
		_TrancefarId.GetComponent<Text>().text = ApiCommonDto.dataCopyInfo.trancefar_id;
		// A null pass is also not equal to string.Empty, so null takes the registered branch.
		if (ApiCommonDto.dataCopyInfo.pass != string.Empty) {
			// Clears any typed text so the placeholder, which shows the registration status,
			// becomes visible.
			_PassInput.GetComponent<InputField>().text = string.Empty;
			_Placeholder.GetComponent<Text>().text = "登録済み";
		} else {
			_Placeholder.GetComponent<Text>().text = "未登録";
		}
	}

	public void OnDataPassConfirm() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		if (ApiCommonDto.dataCopyInfo.pass != string.Empty) {
			// Both popups differ only in their message (update or register); OK goes to
			// OnDataPassEntry and cancel goes to OnDataEntryCancel.
			CommonLoading.Instance.SystemPopup("確認", "パスワードを更新します", OnDataPassEntry, OnDataEntryCancel);
		} else {
			CommonLoading.Instance.SystemPopup("確認", "パスワードを登録します", OnDataPassEntry, OnDataEntryCancel);
		}
	}

	public void OnDataPassEntry() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		string _Password = _PassInput.GetComponent<InputField>().text;
		// Only an input of exactly four characters is sent; for example "ab1" (length 3) shows an
		// error popup whose only callback is OnDataEntryCancel.
		if (_Password.Length == 4) {
			StartSceneManager.Instance.GetComponent<UserDataPassApi>().PostData(_Password);
		} else {
			CommonLoading.Instance.SystemPopup("確認", "パスワードは4文字の英数字で\n入力してください", OnDataEntryCancel);
		}
	}

	/// <summary>
	/// Plays the sound only and changes no state.
	/// </summary>
	public void OnDataEntryCancel() {
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
	}
}
