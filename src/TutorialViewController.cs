/*
 * Pages through contents one at a time, starting at index 0. On finishing or closing, it sets a
 * PlayerPrefs flag for its tutorialType, saves, and hides itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialViewController : MonoBehaviour {
  [SerializeField]
  private List<GameObject> contents;

  private int page = 0;
  public TUTORIAL_TYPE tutorialType = TUTORIAL_TYPE.CUSTOM;

  public void GoNext() {
    page++;
    // Stepping past the last page closes instead of showing a page. Example: with three pages,
    // going from page 2 makes page 3, which equals Count, so Close runs.
    if(page == contents.Count) {
      Close();
    } else {
      contents[(page - 1)].SetActive(false);
      contents[page].SetActive(true);
    }
  }

  public void GoPrev() {
    // On the first page there is nothing to go back to, so nothing changes.
    if(page == 0) {
      return;
    }

    contents[page].SetActive(false);
    page--;
    contents[page].SetActive(true);
  }

  public void Close() {
    // Only CUSTOM and PARTY are handled, each setting its own key to 1. PlayerPrefs.Save then
    // writes the prefs out right away.
    switch(tutorialType) {
      case TUTORIAL_TYPE.CUSTOM:
        PlayerPrefs.SetInt("tutorial_custom", 1);
        break;
      case TUTORIAL_TYPE.PARTY:
        PlayerPrefs.SetInt("tutorial_party", 1);
        break;
    }

    PlayerPrefs.Save();

    this.gameObject.SetActive(false);
  }

  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
  }

  public enum TUTORIAL_TYPE {
    CUSTOM,
    PARTY
  }
}
