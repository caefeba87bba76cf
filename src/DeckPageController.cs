/*
 * Each time the page object is enabled, sets up the shared menu's back button: it either wires the
 * button to hide this page and show prevPage, or hides the button. It then raises OnPageEvent, and
 * disabling the page raises ExitPageEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DeckPageController : MonoBehaviour {
  [SerializeField]
  private bool useBackButton;

  [SerializeField]
  private GameObject prevPage;

  [SerializeField]
  private UnityEvent OnPageEvent;

  [SerializeField]
  private UnityEvent ExitPageEvent;

  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
  }

  private void OnEnable() {
    Initialize();
  }

  private void Initialize() {
    // 戻るボタンの有無によって、表示する戻るボタンを変える
    if(useBackButton) {
      CommonMenuView.Instance.SetBackButtonAction(() => {
        // Deactivating this page runs OnDisable, so ExitPageEvent fires before prevPage is
        // enabled.
        gameObject.SetActive(false);
        prevPage.SetActive(true);
      });
      CommonMenuView.Instance.SetBackButtonActive(true);
    } else {
      CommonMenuView.Instance.SetBackButtonActive(false);
    }

    OnPageEvent.Invoke();
  }

  private void OnDisable() {
    ExitPageEvent.Invoke();
  }
}
