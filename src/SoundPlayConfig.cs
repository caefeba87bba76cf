/*
 * Panel for a sound-play entry with a type, cue sheet and cue ID. PlayTest previews the cue
 * through CriSoundManager. Both OK handlers require all three fields and stop editor sounds before
 * saving.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;

public class SoundPlayConfig : BaseConfig {
    public InputField _type = null;
    public InputField _cueSheet = null;
    public InputField _cueID = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.SOUND_PLAY_ORDER;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }

    /// <summary>
    /// サウンドのテスト再生する用
    /// </summary>
    public void PlayTest() {
        // Negative cue IDs are rejected, since the warning says stop-style commands cannot be
        // test-played. int.Parse throws on empty or non-numeric fields.
        if (int.Parse(_cueID.text) < 0) {
            Debug.LogWarning("CueID間違ってません？？？　停止とかの命令テストはできないですよ？"); return;
        }
        // タイプ1のBGMは再生ごにあるいは他の再生前にストップすること
        if (int.Parse(_type.text) == 1) {
            StartCoroutine(CriSoundManager.Instance.BGMRegistToPlay(_cueSheet.text, int.Parse(_cueID.text)));
        } else {
            CriSoundManager.Instance.PlayCue(int.Parse(_type.text), _cueSheet.text, int.Parse(_cueID.text));
        }
    }

    public override void OKButton() {
        if (string.IsNullOrEmpty(_type.text)) {
            Debug.Log("入力不備");
            return;
        }
        if (string.IsNullOrEmpty(_cueSheet.text)) {
            Debug.Log("入力不備");
            return;
        }
        if (string.IsNullOrEmpty(_cueID.text)) {
            Debug.Log("入力不備");
            return;
        }
        // Stops any test playback still running before the panel closes.
        EditorToolsManager.Instance.EditorSoundPlayAllStop();
        base.OKButton();
    }

    public override void EditOKButton() {
        if (string.IsNullOrEmpty(_type.text)) {
            Debug.Log("入力不備");
            return;
        }
        if (string.IsNullOrEmpty(_cueSheet.text)) {
            Debug.Log("入力不備");
            return;
        }
        if (string.IsNullOrEmpty(_cueID.text)) {
            Debug.Log("入力不備");
            return;
        }
        EditorToolsManager.Instance.EditorSoundPlayAllStop();
        base.EditOKButton();
    }


}
