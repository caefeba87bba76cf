/*
 * Starts the collection scene. Start clears the saved filter state for the character,
 * character-story and weapon filters, creates the shared game objects, and swaps the story music
 * for the base music. If the collection info is loaded, it sets up the header and badge and keeps
 * a reference to that info. It then either reopens the story tab after a story has played or shows
 * the character page. If no collection info is loaded, it shows an error popup instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;
using Entity;

public class CollectionSceneManager : SingletonMonoBehaviourFast<CollectionSceneManager>
{
    [SerializeField]
    CollectionSceneUnitController unitController;
    [SerializeField]
    CollectionSceneWeaponController weaponController;
    [SerializeField]
    CollectionSceneStoryController storyController;

    [SerializeField]
    DeckPageController firstPage;

    //ページ切替ボタン
    [SerializeField]
    Toggle charaPageToggle;
    [SerializeField] Toggle gearPageToggle;
    [SerializeField] Toggle itemPageToggle;
    [SerializeField] Toggle storyPageToggle;


    [SerializeField]
    Material notAcquiredItemMat;
    /// <summary>
    /// The unit and weapon controllers apply this material to icons whose display_flag is "0".
    /// </summary>
    public Material NotAcquiredItemMat { get { return notAcquiredItemMat; } }


    /// <summary>
    /// The story controller reads story_list through this field.
    /// </summary>
    public UserListDto.UserCollectionInfo userCollectionInfo;


    // Use this for initialization
    void Start ()
    {

        // These three keys match the ones the unit, story and weapon controllers pass to their
        // filter windows.
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.ResetSave("CollectionChara");
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.ResetSave("CollectionCharaStory");
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.ResetSave("CollectionWeapon");

        SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

        // The story music's cue sheet is removed before the base music starts.
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-BGM-Story");
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(1, "CS-BGM-Base", 1002);

        // Without collection info, none of the pages can build, so only the error popup is shown.
        if (ApiCommonDto.userCollectionInfo != null)
        {
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();
            SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userCollectionInfo.user_info);
            userCollectionInfo = ApiCommonDto.userCollectionInfo;

            // ストーリーからの復帰?
            if (!string.IsNullOrEmpty(ApiCommonDto._storyId))
            {
                // A non-empty _storyId means a story has been played. The story tab is switched on
                // first, so the list StoryEndPlayAction rebuilds is the one on screen.
                // StoryEndPlayAction also clears _storyId.
                storyPageToggle.isOn = true;
                storyController.StoryEndPlayAction();
            }
            else
            {
                    unitController.gameObject.SetActive(true);
                firstPage.gameObject.SetActive(true);


            }
        }
        else
        {
            // Passing ApiCommonDto.DataLoadError as the OK action leaves the recovery step to that
            // handler.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル");
        }
    }

    /// <summary>
    /// Plays the shared system click sound for buttons wired to this method.
    /// </summary>
    public void OnClickSound()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
