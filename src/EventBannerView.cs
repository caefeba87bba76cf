/*
 * Shows one event banner. SetData stores the title and quest group id; Refresh must be called
 * afterwards to write the title and load the banner image.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;
using static ItemViewOnUpdateItem;

public class EventBannerView : MonoBehaviour
{
    [SerializeField]
    RawImage image;
    [SerializeField]
    Text text;

    private string title;
    private string quest_group_id;

    public void Refresh()
    {
        text.text = this.title;

        string imagePath
            = HttpManager.CreateContentsPath(1, 5, this.quest_group_id, ".png", this.quest_group_id, "_s");

        // The image path is built from the quest group id, and the texture goes onto the
        // RawImage's object. The completion callback does nothing.
        new HttpTextureManager(this).UrlLoadTexture(imagePath, image.gameObject, true,
            (arg0) =>
            {
            });
    }

    public void SetData(string titileName, string quest_group_id)
    {
        this.title = titileName;
        this.quest_group_id = quest_group_id;
    }
}
