/*
 * Runs the title screen. Init hides the data copy and inquiry panels, shows the app version,
 * restores the saved master volume and picks "sp" or "browser" side menu animations by
 * sub-platform id. OnButtonEnable enables the start button and plays the side menu Spine
 * animation; its completion reveals the menu buttons. Other handlers toggle sound, open or close
 * the panels, and delete cached download folders after a confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class StartView : SingletonMonoBehaviourFast<StartView>
{
    [SerializeField]
    private GameObject _Background;

    [SerializeField]
    private GameObject _StartButton;

    [SerializeField]
    private GameObject _SideMenu;

    [SerializeField]
    private GameObject _Version;

    [SerializeField]
    private GameObject _DataCopyButton;

    [SerializeField]
    private GameObject _InquiryButton;

    [SerializeField]
    private GameObject _CacheClearButton;

    [SerializeField]
    private GameObject _SoundButton;

    [SerializeField]
    private GameObject _DataCopyGroupView;

    [SerializeField]
    private GameObject _InquiryView;

    /// <summary>
    /// Master volume 1 means on; it mirrors the PlayerPrefs key sound_master, and _attachmentName
    /// is the matching image for the menu's sound slot.
    /// </summary>
    int _masterVolume = 1;
    string _animation = string.Empty;
    string _animation_fix = string.Empty;
    string _attachmentName = "sound_on";

    public void Init()
    {
        _DataCopyGroupView.SetActive(false);
        _InquiryView.SetActive(false);

        _Version.GetComponent<Text>().text = DeviceHelper.AppVersion();

        var masterVol_ = PlayerPrefs.GetInt("sound_master", 1);
        // The fields start at 1 and sound_on, so only a saved value other than 1 changes them; for
        // example, a saved 0 gives sound_off.
        if (_masterVolume != masterVol_)
        {
            _masterVolume = masterVol_;

            if (_masterVolume == 1)
            {
                _attachmentName = "sound_on";
            }
            else
            {
                _attachmentName = "sound_off";
            }
        }

        // Sub-platform ids 2 and 3 use the sp animations; every other id uses the browser ones.
        if (Manager.EnvironmentManager.SubPlatformId() == 3 || Manager.EnvironmentManager.SubPlatformId() == 2)
        {
            _animation = "sp";
            _animation_fix = "sp_fix";
        }
        else
        {
            _animation = "browser";
            _animation_fix = "browser_fix";
        }
    }

    public void BackgroundEnable()
    {
        _Background.GetComponent<uTools.uTweenAlpha>().enabled = true;
    }

    public void OnButtonEnable()
    {
        _StartButton.GetComponent<Button>().enabled = true;
        var sideMenuSkeleton = _SideMenu.GetComponent<SkeletonGraphic>();
        // The handler is subscribed before SetAnimation so that this run's completion triggers it.
        // The handler then unsubscribes itself, so later animations such as OnSound's do not run
        // it again.
        sideMenuSkeleton.AnimationState.Complete += OnMenuButtonEnable;
        sideMenuSkeleton.startingAnimation = _animation;
        // The sound attachment is set before the animation starts, so the menu opens showing the
        // current volume state.
        sideMenuSkeleton.Skeleton.SetAttachment("sound", _attachmentName);
        sideMenuSkeleton.AnimationState.SetAnimation(0, _animation, false);
        sideMenuSkeleton.enabled = true;
    }

    public void SetEnable(bool isActive)
    {
        _StartButton.GetComponent<Button>().enabled = isActive;
    }

    void OnMenuButtonEnable(TrackEntry trackEntry)
    {
        _SideMenu.GetComponent<SkeletonGraphic>().AnimationState.Complete -= OnMenuButtonEnable;

        _SoundButton.SetActive(true);
        _CacheClearButton.SetActive(true);
        // Data copy and inquiry buttons appear only on sub-platforms 2 and 3; sound and cache
        // buttons appear on all.
        if (Manager.EnvironmentManager.SubPlatformId() == 3 ||
            Manager.EnvironmentManager.SubPlatformId() == 2)
        {
            _DataCopyButton.SetActive(true);
            _InquiryButton.SetActive(true);
        }
    }

    public void OnSound()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        if (_masterVolume == 1)
        {
            _masterVolume = 0;
            _attachmentName = "sound_off";
        }
        else
        {
            _masterVolume = 1;
            _attachmentName = "sound_on";
        }

        // The fix animation is chosen again here, using the same sub-platform rule as Init.
        _animation_fix = "browser_fix";
        if (Manager.EnvironmentManager.SubPlatformId() == 3 || Manager.EnvironmentManager.SubPlatformId() == 2)
        {
            _animation_fix = "sp_fix";
        }

        var sideMenuSkeleton = _SideMenu.GetComponent<SkeletonGraphic>();
        // Track 0 is cleared and the attachment swapped before the fix animation starts on it, so
        // the menu redraws with the new sound icon.
        sideMenuSkeleton.AnimationState.ClearTrack(0);
        sideMenuSkeleton.Skeleton.SetAttachment("sound", _attachmentName);
        sideMenuSkeleton.AnimationState.SetAnimation(0, _animation_fix, false);

        // Passes the new 0 or 1 volume to the sound manager and saves it, so the next Init
        // restores it.
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.ChangeVolume(0, _masterVolume);
        PlayerPrefs.SetInt("sound_master", _masterVolume);
        PlayerPrefs.Save();
    }

    public void OnDataCopyViewOpen()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // The data copy panel opens only when UserDeviceApi holds no viewer id. With one set, a
        // popup says that account's game data cannot be transferred.
        if (UserDeviceApi._viewerId == string.Empty)
        {
            _DataCopyGroupView.SetActive(true);
            _DataCopyGroupView.GetComponent<DataCopyGroupView>().Init();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "DMMアカウントのゲーム情報は\n引き継ぐことが出来ません", OnCancel, null, true, "OK", "キャンセル");
        }
    }

    public void OnInquiryViewOpen()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        _InquiryView.SetActive(true);
    }

    public void OnInquiryViewClose()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        _InquiryView.SetActive(false);
    }

    public void OnCacheClearConfirm()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "端末に保存されたファイルを削除します\n※ゲームデータは削除されません", OnCacheClear, OnCancel, true, "キャッシュ削除", "キャンセル");
    }

    public void OnCacheClear()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        var path = string.Empty;

        foreach (var dirName in FileConstants.localDirList)
        {
            // Each entry of FileConstants.localDirList is appended to the download path, and the
            // directory is deleted recursively if it exists; missing directories are skipped.
            path = Helper.StreamingAssetsHelper.GetDownloadPath() + dirName;
            if (System.IO.Directory.Exists(path))
            {
                System.IO.Directory.Delete(path, true);
                new WaitForSeconds(0.1f);
            }
        }

        // The loading overlay stays up for the whole synchronous delete loop and is hidden before
        // the completion popup.
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "キャッシュファイルが削除されました", OnCancel, null, true, "OK", "キャンセル");
    }

    public void OnCancel()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
