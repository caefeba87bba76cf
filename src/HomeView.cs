/*
 * Builds and runs the home screen from Entity.ApiCommonDto.userHomeInfo. HomeSceneManager calls
 * Init once the update check passes. Init loads the background and unit art and turns on badges.
 * It lays out one banner tile per banner_list entry with a matching pointer toggle, starts a
 * five-second timer that advances the carousel, and shows the first popup image. The carousel
 * state is the _bannerList of tiles plus the _bannerCount index. Each move slides the current tile
 * out with its second uTweenPosition and the new one in with its first, then syncs the pointers
 * through CheckMark. Menu buttons forward to GlobalMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UniRx;
using uTools;
using Manager;

/// <summary>
/// HomeView.
/// </summary>
public class HomeView : SingletonMonoBehaviourFast<HomeView>
{

	[SerializeField]
	GameObject _Background = null;

	[SerializeField]
	GameObject _UnitImage = null;

	[SerializeField]
	GameObject _BannerList = null;

	[SerializeField]
	GameObject _LeftButton = null;

	[SerializeField]
	GameObject _NewsBadge = null;

	[SerializeField]
	GameObject _PresentBadge = null;

	[SerializeField]
	GameObject _MissionBadge = null;

	[SerializeField]
	GameObject _BannerPanelObjects = null;

	[SerializeField]
	GameObject _BannerContent = null;

	[SerializeField]
	GameObject _FreeGachaIcon = null;

	/// <summary>
	/// A manual prev/next tap sets this so the next timer tick is skipped instead of sliding again
	/// right after the user; that tick clears it.
	/// </summary>
	bool _waitHomeBannerAutoMove = false;


	[SerializeField]
	GameObject _PointerGroup = null;
	[SerializeField]
	GameObject _PointerMark = null;

	[SerializeField]
	GameObject _bigImagePanelObject = null;

	[SerializeField]
	GameObject _bigInformationImage = null;

	/// <summary>
	/// Index into popup_list of the popup image being shown; Init resets it to 0 and each tap in
	/// OnCheckBigImagePanel adds one.
	/// </summary>
	private int _bigBannerShowCount = 0;

	/// <summary>
	/// Banner tiles in banner_list order; the position in this list is the index that _bannerCount
	/// and the pointer toggles share.
	/// </summary>
	List<GameObject> _bannerList;

	/// <summary>
	/// Index of the banner on screen, kept within 0..Count-1 by the wrapping in MoveNextBanner and
	/// MovePrevBanner.
	/// </summary>
	int _bannerCount;

	List<GameObject> _pointerList = null;


	public void Init()
	{
		//背景マップ
		string dataPath = HttpManager.CreateContentsPath(
			(int)FileLoadType.LOCAL,
			(int)FileType.Background,
			Entity.ApiCommonDto.userHomeInfo.view_info.home_bg_id, ".png", "home"
		);
		new HttpTextureManager(this).LoadTexture((int)FileLoadType.LOCAL, dataPath, _Background, true, null);
		//ユニット画像
		dataPath = HttpManager.CreateContentsPath(
			(int)FileLoadType.LOCAL,
			(int)FileType.Unit,
			Entity.ApiCommonDto.userHomeInfo.user_info.unit_id,
			".png", Entity.ApiCommonDto.userHomeInfo.user_info.unit_id,"_m"
		);
		new HttpTextureManager(this).LoadTexture((int)FileLoadType.LOCAL, dataPath, _UnitImage, true, null);


		//バッヂ
		if (0 < Entity.ApiCommonDto.userHomeInfo.view_info.news_count)
		{
			_NewsBadge.SetActive(true);
		}
		if (0 < Entity.ApiCommonDto.userHomeInfo.view_info.present_count)
		{
			_PresentBadge.SetActive(true);
		}
		if (0 < Entity.ApiCommonDto.userHomeInfo.view_info.mission_complete_count)
		{
			_MissionBadge.SetActive(true);
		}
		if (Entity.ApiCommonDto.userHomeInfo.view_info.free_gacha_flag == "1")
		{
			_FreeGachaIcon.SetActive(true);
		}

		_bannerList = new List<GameObject>();
		List<Entity.UserHomeDto.BannerInfo> bannerList = Entity.ApiCommonDto.userHomeInfo.banner_list;
        // Stays hidden unless at least one banner exists, so a missing or empty banner_list shows
        // no carousel.
        _BannerPanelObjects.SetActive(false);

		if(null != Entity.ApiCommonDto.userHomeInfo.banner_list){
			if (0 < bannerList.Count)
			{
				_BannerPanelObjects.SetActive(true);

				int count = 0;

                _bannerCount = 0;

				foreach (Entity.UserHomeDto.BannerInfo banner in bannerList)
				{
					GameObject pg = Instantiate(Resources.Load("Prefab/Home/HomeBannerImage")) as GameObject;

					pg.name = banner.banner_id;

					pg.transform.parent = _BannerContent.transform;
					pg.transform.localScale = new Vector3(1f, 1f, 1f);

					// Tiles sit 628 units apart along x, e.g. the third banner (count 2) starts at
					// x = 1256; the slide tweens move by the same 628.
					pg.transform.localPosition = new Vector3(count * 628f, 0f, 0f);


					pg.GetComponent<HomeBannerPanel>().Init(banner);
					_bannerList.Add(pg);

					// Only the first tile starts its entry tween from the origin, so it is the one
					// visible at start, matching _bannerCount = 0.
					if(count == 0){
						pg.GetComponents<uTweenPosition>()[0].from = new Vector3(0f, 0f,0f);
						pg.GetComponents<uTweenPosition>()[0].enabled = true;
					}

					count++;
				}

				// One pointer per tile, created in the same order, so CheckMark can match a
				// child's position to a banner index.
				foreach (GameObject bc in _bannerList)
				{
					GameObject pg = Instantiate(_PointerMark);
					pg.transform.SetParent(_PointerGroup.transform, false);
					pg.SetActive(true);
				}

				CheckMark();

			}

			//自動更新5秒
			Observable.Interval (System.TimeSpan.FromSeconds (5))
			  .Subscribe (_ => {
					AutoTimeMoveBanner();
				 		}
			   )
			.AddTo(this);
			
		}

		// Restarts the popup sequence at the first entry each time Init runs.
		_bigBannerShowCount = 0;

		CheckBigImagePanel();
	}
	public void OnUnit()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(
			CueSheet.CS_SE_VOICE, "CS-SE-Unit" + Entity.ApiCommonDto.userHomeInfo.user_info.unit_id, 6
		);
		_UnitImage.GetComponent<uTweenShake>().ResetToBeginning();
		_UnitImage.GetComponent<uTweenShake>().Play(true);
	}
	
	/// <summary>
	/// Tap on the popup: plays the system sound and moves to the next popup, which hides the panel
	/// once the list is used up.
	/// </summary>
	public void OnCheckBigImagePanel(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(
			CueSheet.CS_SE_SYSTEM, CueName.CN_SE_SYSTEM, 102
		);
		_bigBannerShowCount++;
		CheckBigImagePanel();
	}

	public void CheckBigImagePanel(){
		if(_bigImagePanelObject != null && _bigInformationImage != null){
			// Shown first and hidden again when popup_list is missing or the index runs past it. For
			// example, with 2 popups the second tap hides it.
			_bigImagePanelObject.SetActive(true);
			if(null != Entity.ApiCommonDto.userHomeInfo.popup_list){
				if(Entity.ApiCommonDto.userHomeInfo.popup_list.Count > _bigBannerShowCount){
					if(Entity.ApiCommonDto.userHomeInfo.popup_list[_bigBannerShowCount].load_url != string.Empty &&
						Entity.ApiCommonDto.userHomeInfo.popup_list[_bigBannerShowCount].load_url != null){
						// Only a successful load sets the RawImage to opaque white, so a failed
						// load leaves its existing color.
						new HttpTextureManager(this).UrlLoadTexture(Entity.ApiCommonDto.userHomeInfo.popup_list[_bigBannerShowCount].load_url,
									_bigInformationImage, true, (bool success) => {
									if (success)
									{
										_bigInformationImage.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 1f);
									}
									});
					}
				}else{
					_bigImagePanelObject.SetActive(false);
				}
			}else{
				_bigImagePanelObject.SetActive(false);
			}
		}
	}

	public void OnNews()
	{
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnNews();
	}
	public void OnPresent()
	{
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnPresent();
	}

	public void OnMission()
	{
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnMission();
	}
	public void OnQuest()
	{
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnQuestSelectMenu();
	}
	public void OnEvent(){
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnEvent();
	}

	public void OnParty()
	{
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnParty();
	}
	public void OnCustom()
	{
		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnCustom(6);
	}
	public void OnGacha()
	{
		// With the free-gacha flag set, the gacha group id is overridden before GlobalMenu opens
		// the gacha screen.
		if (Entity.ApiCommonDto.userHomeInfo.view_info.free_gacha_flag == "1")
		{
			Entity.ApiCommonDto._gachaGroupId = "50002";
		}

		SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnGacha();
	}


	/// <summary>
	/// Called every five seconds by the timer from Init; a pending manual-move flag makes one tick
	/// do nothing but clear it.
	/// </summary>
	public void AutoTimeMoveBanner(){
		if(_waitHomeBannerAutoMove){
			_waitHomeBannerAutoMove = false;
		}else{
			MoveNextBanner();
		}
	}

	/// <summary>
	/// Moving first and then setting the flag makes the next tick a no-op, so the next automatic
	/// slide comes five to ten seconds after the tap.
	/// </summary>
	public void OnMoveNextBanner(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(
			CueSheet.CS_SE_SYSTEM, CueName.CN_SE_SYSTEM, 102
		);
		MoveNextBanner();
		_waitHomeBannerAutoMove = true;
	}

	public void MoveNextBanner(){
		if(null != Entity.ApiCommonDto.userHomeInfo)
	    {
			if(null != Entity.ApiCommonDto.userHomeInfo.banner_list){
				// With a single banner there is nothing to slide; the index stays 0 and only
				// CheckMark runs.
				if(_bannerList.Count > 1){
					// Tween [1] moves the outgoing tile from the center to -628, off to the left.
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].from = new Vector3(0f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].to = new Vector3(-628f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].ResetToBeginning();
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].enabled = true;

					// Wraps past the end: with 3 banners, index 2 becomes 3 and is reset to 0.
					_bannerCount++;
					if(Entity.ApiCommonDto.userHomeInfo.banner_list.Count <= _bannerCount){
						_bannerCount = 0;
					}

					// Tween [0] brings the incoming tile from +628 on the right to the center.
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].from = new Vector3(628f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].to = new Vector3(0f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].ResetToBeginning();
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].enabled = true;
				}
			}

		}
        // Runs even when no slide happened, keeping the pointer toggles in step with _bannerCount.
        CheckMark();
	}

    public void OnMovePrevBanner(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(
			CueSheet.CS_SE_SYSTEM, CueName.CN_SE_SYSTEM, 102
		);
		MovePrevBanner();

		_waitHomeBannerAutoMove = true;
	}

    /// <summary>
    /// Mirror of MoveNextBanner: the current tile leaves to the right (+628) and the previous one
    /// enters from the left (-628).
    /// </summary>
    public void MovePrevBanner(){
		if(null != Entity.ApiCommonDto.userHomeInfo)
	    {
			if(null != Entity.ApiCommonDto.userHomeInfo.banner_list){
				if(_bannerList.Count > 1){
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].from = new Vector3(0f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].to = new Vector3(628f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].ResetToBeginning();
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[1].enabled = true;

					_bannerCount--;
					// Wraps before the start: with 3 banners, index 0 becomes -1 and is set to 2.
					if(0 > _bannerCount){
						_bannerCount = Entity.ApiCommonDto.userHomeInfo.banner_list.Count - 1;
					}

					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].from = new Vector3(-628f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].to = new Vector3(0f,0f,0f);
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].ResetToBeginning();
					_bannerList[_bannerCount].GetComponents<uTweenPosition>()[0].enabled = true;

				}
			}
		}
        CheckMark();
	}

	/// <summary>
	/// Turns on only the toggle whose child position in _PointerGroup equals _bannerCount, e.g.
	/// with _bannerCount 1 only the second pointer is on.
	/// </summary>
	public void CheckMark(){
		int count = 0;
		foreach (Transform pg in _PointerGroup.transform)
		{
			if (count == _bannerCount)
			{
				pg.GetComponent<Toggle>().isOn = true;
			}
			else
			{
				pg.GetComponent<Toggle>().isOn = false;
			}

			count++;
		}
	}


}
