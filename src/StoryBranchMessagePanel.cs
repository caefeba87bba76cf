/*
 * One choice button in a branch window. Init keeps its BranchMessagePanelData and shows the text
 * with "[username]" replaced by the player's name, or removed when no user story info exists.
 * OnSelectPanel plays a cue and passes that same data to
 * StoryViewManager.CloseBranchMessageWindow.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Entity;

public class StoryBranchMessagePanel : MonoBehaviour {
	[SerializeField]
	Text _message;
	BranchMessagePanelData _branchData;

	public void Init(BranchMessagePanelData data) {
		_branchData = data;
		//共通置換文字列対応
		_message.text = data._message;
		if (ApiCommonDto.userStoryInfo != null) {
			_message.text = _message.text.Replace("[username]", ApiCommonDto.userStoryInfo.user_info.user_name);
		}
		else {
			_message.text = _message.text.Replace("[username]", string.Empty);
		}
	}
	/// <summary>
	/// 選択肢を決めた時
	/// </summary>
	public void OnSelectPanel() {
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		SingletonMonoBehaviourFast<StoryViewManager>.Instance.CloseBranchMessageWindow(_branchData);
	}
}
