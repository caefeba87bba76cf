/*
 * Drives the inquiry form. OnInquiryConfirm asks for confirmation, and OnInquirySend then reads
 * the title and reply labels plus the mail and body fields. It posts them through UserInquiryApi
 * on the StartSceneManager object when both mail and body are non-empty. OnChangeInquiryTitle
 * keeps the reply dropdown in step with the inquiry dropdown, and both close methods reset the
 * dropdowns and body before hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class InquiryView : SingletonMonoBehaviourFast<InquiryView>
{
    [SerializeField]
    private GameObject _InquiryInput;

    [SerializeField]
    private GameObject _InquiryDropDwon;

    [SerializeField]
    private GameObject _ReplyInput;

    [SerializeField]
    private GameObject _ReplyDropDwon;

    [SerializeField]
    private GameObject _MailInput;

    [SerializeField]
    private GameObject _BodyTextInput;

    public void OnInquiryConfirm()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "メッセージを送信しますか？", OnInquirySend, OnCancel, true, "メッセージ送信", "キャンセル");
    }

    public void OnChangeInquiryTitle()
    {
        // Inquiry option index 3 sets the reply dropdown to index 1; any other index resets it to
        // index 0.
        if (_InquiryDropDwon.GetComponent<Dropdown>().value == 3)
        {
            _ReplyDropDwon.GetComponent<Dropdown>().value = 1;
        }
        else
        {
            _ReplyDropDwon.GetComponent<Dropdown>().value = 0;
        }
    }
    public void OnInquirySend()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // Title and reply reason come from Text components, the displayed label text, not from the
        // Dropdown index values.
        string InquiryTitle = _InquiryInput.GetComponent<Text>().text;
        string InquiryReason = _ReplyInput.GetComponent<Text>().text;
        string InquiryMail = _MailInput.GetComponent<InputField>().text;
        string InquiryBodyText = _BodyTextInput.GetComponent<InputField>().text;

        // Only emptiness is checked here, so a one-character mail address and a one-character body
        // both pass to the API.
        if (0 < InquiryMail.Length && 0 < InquiryBodyText.Length)
        {
            // APIリクエスト
            SingletonMonoBehaviourFast<StartSceneManager>.Instance.GetComponent<UserInquiryApi>().PostData(InquiryTitle, InquiryReason, InquiryMail, InquiryBodyText);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "入力内容に問題あるため送信できません\n<color=#ffa200>メールアドレス・メッセージ文字数</color>をご確認ください", OnCancel, null, true, "OK", "キャンセル");
        }
    }
    public void OnCancel()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }

    public void OnCloseView()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // The mail field keeps what was typed; only the dropdowns and the body text are cleared.
        _InquiryDropDwon.GetComponent<Dropdown>().value = 0;
        _ReplyDropDwon.GetComponent<Dropdown>().value = 0;
        _BodyTextInput.GetComponent<InputField>().text = string.Empty;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does the same reset and hide as OnCloseView but plays no sound.
    /// </summary>
    public void CloseView()
    {
        _InquiryDropDwon.GetComponent<Dropdown>().value = 0;
        _ReplyDropDwon.GetComponent<Dropdown>().value = 0;
        _BodyTextInput.GetComponent<InputField>().text = string.Empty;
        gameObject.SetActive(false);
    }
}
