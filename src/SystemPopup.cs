/*
 * Singleton popup like the large variant but with custom button labels. DisplayPopup resets the
 * title, body and button groups. It then shows either a single center button bound to mainMethod,
 * or right and left buttons bound to mainMethod and subMethod, and labels each shown button.
 * OnClick, when closing is allowed, also switches off the loading background collider before
 * hiding.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SystemPopup : SingletonMonoBehaviourFast<SystemPopup> {
  [SerializeField]
  private GameObject _TitleText;

  [SerializeField]
  private GameObject _BodyText;

  [SerializeField]
  private GameObject _RightButtonGroup;

  [SerializeField]
  private GameObject _RightButton;

  [SerializeField]
  private GameObject _RightButtonText;

  [SerializeField]
  private GameObject _CenterButtonGroup;

  [SerializeField]
  private GameObject _CenterButton;

  [SerializeField]
  private GameObject _CenterButtonText;

  [SerializeField]
  private GameObject _LeftButtonGroup;

  [SerializeField]
  private GameObject _LeftButton;

  [SerializeField]
  private GameObject _LeftButtonText;

  private bool _closeFlag = true;

  /// <summary>
  /// All parameters are required here. Passing null for subMethod selects the single-button layout.
  /// </summary>
  public void DisplayPopup(string title, string body, UnityAction mainMethod, UnityAction subMethod, bool closeFlag,
                           string rightText, string leftText) {
    this._closeFlag = closeFlag;

    // 初期化
    this._TitleText.GetComponent<Text>().text = string.Empty;
    this._BodyText.GetComponent<Text>().text = string.Empty;
    // Hiding all groups first stops a previous layout's buttons from remaining visible.
    this._RightButtonGroup.SetActive(false);
    this._CenterButtonGroup.SetActive(false);
    this._LeftButtonGroup.SetActive(false);

    // セットして
    this._TitleText.GetComponent<Text>().text = title;
    this._BodyText.GetComponent<Text>().text = body;

    if(subMethod == null) {
      this._CenterButtonGroup.SetActive(true);
      // RemoveAllListeners clears only runtime listeners, so each display replaces the previous
      // callback but keeps any editor-set ones.
      this._CenterButton.GetComponent<Button>().onClick.RemoveAllListeners();
      this._CenterButton.GetComponent<Button>().onClick.AddListener(mainMethod);
      // In the single-button layout the center button takes rightText and leftText is unused. The
      // label is assigned only when it differs from the current text.
      if(this._CenterButtonText.GetComponent<Text>().text != rightText) {
        this._CenterButtonText.GetComponent<Text>().text = rightText;
      }
    } else {
      this._RightButtonGroup.SetActive(true);
      this._RightButton.GetComponent<Button>().onClick.RemoveAllListeners();
      this._RightButton.GetComponent<Button>().onClick.AddListener(mainMethod);
      if(this._RightButtonText.GetComponent<Text>().text != rightText) {
        this._RightButtonText.GetComponent<Text>().text = rightText;
      }

      this._LeftButtonGroup.SetActive(true);
      this._LeftButton.GetComponent<Button>().onClick.RemoveAllListeners();
      this._LeftButton.GetComponent<Button>().onClick.AddListener(subMethod);
      // The left label comes from leftText only in the two-button layout.
      if(this._LeftButtonText.GetComponent<Text>().text != leftText) {
        this._LeftButtonText.GetComponent<Text>().text = leftText;
      }
    }
  }

  public void OnClick() {
    if(this._closeFlag) {
      // The background collider is switched off only when the popup actually closes, so it stays
      // on while closeFlag keeps the popup open.
      CommonLoading.Instance.BgColliderActive(false);
      this.gameObject.SetActive(false);
    }
  }
}
