/*
 * Steps the new-player panel through its groups. Init shows the terms group, agreeing switches to
 * name entry with a random default name, and OnEntry posts the name with the DATA_ENTRY tutorial
 * status once its length is valid. The login buttons store an account choice in PlayerPrefs, then
 * either open the login dialog or return to the terms group. The login error callback hides every
 * group and the panel itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartDataEntryView : SingletonMonoBehaviourFast<StartDataEntryView>
{
    [SerializeField]
    private GameObject _TorvatraLoginGroup;

    [SerializeField]
    private GameObject _TermsGroup;

    [SerializeField]
    private GameObject _NameEntryGroup;

    [SerializeField]
    private GameObject _NameInput;

    public void Init()
    {
        _TorvatraLoginGroup.SetActive(false);
        _NameEntryGroup.SetActive(false);

        _TermsGroup.SetActive(true);
    }

    public void OnTermsAgree()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        _TorvatraLoginGroup.SetActive(false);
        _TermsGroup.SetActive(false);
        _NameEntryGroup.SetActive(true);
        List<string> nameList = NameConstants.nameList;
        // Integer Random.Range excludes the upper bound, so the index stays inside nameList; with
        // an empty list the lookup below throws.
        int randomindex = Random.Range(0, nameList.Count);

        _NameInput.GetComponent<InputField>().text = nameList[randomindex];
    }

    public void OnTermsCancel()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        _TermsGroup.SetActive(false);
        gameObject.SetActive(false);
    }

    public void TorvatraLoginConfirm()
    {
        _TorvatraLoginGroup.SetActive(true);
    }

    public void OnTorvatraLogin()
    {
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()) return;

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // Both login choices write the same value 1 under this key, and Save writes it out
        // immediately.
        PlayerPrefs.SetInt("iOS-Account-Select", 1);
        PlayerPrefs.Save();

        SingletonMonoBehaviourFast<Helper.TorvatraLoginIos>.Instance.OnClickCallLoginDialog();
    }
    public void TorvatraCallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        _TorvatraLoginGroup.SetActive(false);
        _TermsGroup.SetActive(false);
        _NameEntryGroup.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnDeviceLogin()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        PlayerPrefs.SetInt("iOS-Account-Select", 1);
        PlayerPrefs.Save();

        _TorvatraLoginGroup.SetActive(false);
        _TermsGroup.SetActive(true);
    }

    public void OnEntry()
    {
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()) return;

        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        var strInput = _NameInput.GetComponent<InputField>().text;

        // Length counts UTF-16 characters, inclusive 2 to 12: "ab" passes, while a 1- or
        // 13-character name shows the error popup.
        if (2 <= strInput.Length && strInput.Length <= 12)
        {
            // The tutorial status enum is sent as its integer converted to a string, together with
            // the entered name.
            SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserTutorialUpdateApi>().PostData(((int)TutorialStatus.DATA_ENTRY).ToString(), strInput);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "2文字以上12文字以内で\n入力してください", CallbackError, null, true, "OK", "キャンセル");
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }

}
