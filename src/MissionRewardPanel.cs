/*
 * Shows one line of text for a reward-list row; Init writes it into the Text on _text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionRewardPanel : MonoBehaviour
{
    [SerializeField] private GameObject _text;

    /// <summary>
    /// 各報酬表示を初期化する
    /// </summary>
    /// <param name="message"></param>
    public void Init(string message)
    {
        _text.GetComponent<Text>().text = message;
    }
}
