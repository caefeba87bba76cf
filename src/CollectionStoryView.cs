/*
 * Shows one story entry. SetData stores the StoryInfo and calls Refresh, which copies the name and
 * quest_no into the labels and shows the adult marker when aduld_flag is "1".
 */
using UnityEngine;
using UnityEngine.UI;
using static Entity.UserListDto;

public class CollectionStoryView : MonoBehaviour {

    [SerializeField]
    Text storyName; //ストーリー名

    [SerializeField]
    Text storyId; //ストーリー番号

    /// <summary>
    /// Public so the list controllers can switch on the arrow for the first entry in a list.
    /// </summary>
    public Image arrow; //矢印画像

    [SerializeField]
    Image adult_image; //成人向け表示

    public StoryInfo story_info;    //ストーリー情報

    public UnityEngine.Events.UnityEvent OnClickAction;

    //※きれいじゃない。ストーリーの情報は保持すること
    void Start() {
    }

    void Update() {
    }

    //ListViewによくあるやつ。情報から画面に反映する
    public void Refresh() {
        // Each label is optional, so a template without one still works.
        if (storyName != null) {
            storyName.text = story_info.name;
        }
        if (storyId != null) {
            storyId.text = story_info.quest_no;
        }
        if (adult_image != null) {
            if (story_info.aduld_flag == "1") {
                adult_image.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The data must be set before Refresh reads story_info.
    /// </summary>
    public void SetData(StoryInfo _story) {
        this.story_info = _story;
        this.Refresh();
    }
}
