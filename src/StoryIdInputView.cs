/*
 * A test input view that passes the typed story ID to GlobalMenu.OnStoryDebug, or destroys itself
 * on cancel.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーID入力ビュー
/// テスト用
/// </summary>
public class StoryIdInputView : MonoBehaviour
{
    [SerializeField]
    private GameObject _Input = null;

    ///<summary>
    ////ストーリーIDを入力した際の押下処理
    ///</summary>
    public void OnStoryId()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
        var planId = _Input.GetComponent<InputField>().text;
        // The text is passed as typed, without any check.
        GlobalMenu.Instance.OnStoryDebug(planId);
    }
    ///<summary>
    ////入力ビューをキャンセルした際の処理
    ///</summary>
    public void OnCancel()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
        Destroy(this.gameObject);
    }
}
