/*
 * Shows an event's banners one at a time, with arrows that cycle through them and wrap at both
 * ends. Init clears the image and arrows, rebinds the overlay so tapping outside closes the view,
 * and loads the first banner. Each arrow click moves _BannerIndex and loads the banner at the new
 * index.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventDescriptionPopupView : QuestPopupBase
{
  [SerializeField]
  private GameObject _EventBanner;
  [SerializeField]
  private GameObject _BannerLeftArrow;
  [SerializeField]
  private GameObject _BannerRightArrow;
  private UserQuestDto.EventInfo _EventInfo;
  private int _BannerIndex;

  public void Init(UserQuestDto.UserQuestInfo userQuestInfo)
  {
    this._EventInfo = userQuestInfo.event_info;
    this.Reset();
    // Clearing first keeps repeated Init calls from attaching OnClickClose more than once.
    this._Overlay.GetComponent<Button>().onClick.RemoveAllListeners();
    this._Overlay.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
    // Reset has just set the index to 0, so banner_list needs at least one entry here.
    this.LoadImage(this._EventInfo.banner_list[this._BannerIndex]);
    // With a single banner there is nothing to cycle through, so the arrows stay hidden as Reset
    // left them.
    if (userQuestInfo.event_info.banner_list.Count <= 1)
      return;
    this._BannerLeftArrow.SetActive(true);
    this._BannerRightArrow.SetActive(true);
  }

  public void ToBannerPrev()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    // Wraps backward: with 3 banners, index 0 goes to 2.
    this._BannerIndex = this._BannerIndex > 0 ? this._BannerIndex - 1 : this._EventInfo.banner_list.Count - 1;
    this.LoadImage(this._EventInfo.banner_list[this._BannerIndex]);
  }

  public void ToBannerNext()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    // Wraps forward: with 3 banners, index 2 goes to 0.
    this._BannerIndex = this._BannerIndex < this._EventInfo.banner_list.Count - 1 ? this._BannerIndex + 1 : 0;
    this.LoadImage(this._EventInfo.banner_list[this._BannerIndex]);
  }

  public void OnClickClose()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventDescriptionView(false);
  }

  private void LoadImage(string bannerId)
  {
    // A new texture manager bound to this component is made for each load.
    HttpTextureManager httpTextureManager = new HttpTextureManager(this);
    httpTextureManager.UrlLoadTexture(HttpManager.CreateContentsPath(1, 5, bannerId, ".png", ApiCommonDto._questGroupId, string.Empty), this._EventBanner, true, null);
  }

  private void Reset()
  {
    this._EventBanner.GetComponent<RawImage>().texture = null;
    // Alpha 0 makes the emptied banner invisible.
    this._EventBanner.GetComponent<RawImage>().color = new Color(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0.0f);
    this._BannerLeftArrow.SetActive(false);
    this._BannerRightArrow.SetActive(false);
    this._BannerIndex = 0;
  }
}
