/*
 * Singleton popup with a title, a body and either one or two buttons. DisplayPopup resets the
 * texts and hides every button group, then fills in the content. Without subMethod it shows the
 * center button bound to mainMethod; otherwise it shows right (mainMethod) and left (subMethod)
 * buttons. OnClick hides the popup only when the latest DisplayPopup call allowed closing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SystemLargePopup : SingletonMonoBehaviourFast<SystemLargePopup> {
  [SerializeField]
  private GameObject _TitleText;

  [SerializeField]
  private GameObject _BodyText;

  [SerializeField]
  private GameObject _RightButtonGroup;

  [SerializeField]
  private GameObject _RightButton;

  [SerializeField]
  private GameObject _CenterButtonGroup;

  [SerializeField]
  private GameObject _CenterButton;

  [SerializeField]
  private GameObject _LeftButtonGroup;

  [SerializeField]
  private GameObject _LeftButton;

  private bool _closeFlag = true;

  public void DisplayPopup(string title, string body, UnityAction mainMethod, UnityAction subMethod = null,
                           bool closeFlag = true) {
    // Stored per call and read later by OnClick, so each display decides its own closing.
    this._closeFlag = closeFlag;

    // 初期化
    this._TitleText.GetComponent<Text>().text = string.Empty;
    this._BodyText.GetComponent<Text>().text = string.Empty;
    // Hiding every group first stops buttons from an earlier two-button display from staying
    // visible in a one-button display.
    this._RightButtonGroup.SetActive(false);
    this._CenterButtonGroup.SetActive(false);
    this._LeftButtonGroup.SetActive(false);

    // セットして
    this._TitleText.GetComponent<Text>().text = title;
    this._BodyText.GetComponent<Text>().text = body;

    if(subMethod == null) {
      this._CenterButtonGroup.SetActive(true);
      // Clearing before adding keeps a reused button from also running the callbacks of earlier
      // displays. RemoveAllListeners drops only listeners added at runtime, not persistent ones
      // set in the editor.
      this._CenterButton.GetComponent<Button>().onClick.RemoveAllListeners();
      this._CenterButton.GetComponent<Button>().onClick.AddListener(mainMethod);
    } else {
      this._RightButtonGroup.SetActive(true);
      this._RightButton.GetComponent<Button>().onClick.RemoveAllListeners();
      this._RightButton.GetComponent<Button>().onClick.AddListener(mainMethod);
      this._LeftButtonGroup.SetActive(true);
      this._LeftButton.GetComponent<Button>().onClick.RemoveAllListeners();
      this._LeftButton.GetComponent<Button>().onClick.AddListener(subMethod);
    }
  }

  /// <summary>
  /// Passing closeFlag false keeps the popup open after a click.
  /// </summary>
  public void OnClick() {
    if(this._closeFlag) {
      this.gameObject.SetActive(false);
    }
  }
}
