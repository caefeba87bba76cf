using System.Collections.Generic;
using UnityEngine;
using Manager;

/// <summary>
/// ストーリーエディタの親: the config panels and previews sit under it; it hides the editor's own
/// objects while a panel is open and stops the sounds played for testing.
/// </summary>
public class EditorToolsManager : SingletonMonoBehaviourFast<EditorToolsManager> {
	//設定パネルを開いている間は隠すオブジェクト
	[SerializeField]
	List<GameObject> _editObjects = new List<GameObject>();

	public void EditObjectSetActive(bool flag) {
		foreach (var editObject in _editObjects) {
			if (editObject != null) {
				editObject.SetActive(flag);
			}
		}
	}

	//テスト再生した音をすべて止める
	public void EditorSoundPlayAllStop() {
		for (int playType = (int)CriSoundManager.PlayType.BGM; playType <= (int)CriSoundManager.PlayType.Adult; playType++) {
			CriSoundManager.Instance.Stop(playType, true);
		}
	}
}
