/*
 * Handles the data transfer panel. A confirmation popup comes first. Accepting it reads the
 * transfer code and password fields and checks their lengths. Valid input is posted through the
 * UserDataCopyApi component on the StartSceneManager object; invalid input shows an input error
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataCopyView : SingletonMonoBehaviourFast<DataCopyView>
{
    [SerializeField]
    private GameObject _TrancefarIdInput;

    [SerializeField]
    private GameObject _PassInput;

    public void OnDataCopyConfirm()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // OK calls OnDataCopy and cancel calls OnDataCopyCancel, so the fields are read only after
        // the user accepts the warning that the current game data will stop being playable.
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの引き継ぎを行います\n引き継ぎを行うと現在のゲーム情報ではプレイできなくなりますのでご注意ください", OnDataCopy, OnDataCopyCancel, true, "OK", "キャンセル");
    }

    public void OnDataCopy()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        string copyId = _TrancefarIdInput.GetComponent<InputField>().text;
        string pass = _PassInput.GetComponent<InputField>().text;

        // The code must be at least 5 characters and the password exactly 4; for example, a
        // 6-character code with a 3-character password goes to the error popup.
        if (5 <= copyId.Length && pass.Length == 4)
        {
            // APIリクエスト
            SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserDataCopyApi>().PostData(copyId, pass);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "引き継ぎコードまたはパスワードの入力をご確認ください", OnDataCopyCancel, null, true, "OK", "キャンセル");
        }

    }
    public void OnDataCopyCancel()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
