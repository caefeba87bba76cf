/*
 * Fills one skill entry: Init hides the icon and all three texts, and each setter fills its part
 * and shows only that part, so a caller runs Init and then just the setters for the parts that
 * apply. SetIcon builds a content path from the unit and skill ids and hands it to
 * HttpTextureManager to load into the icon object.
 */
using UnityEngine;
using UnityEngine.UI;

using Manager;

public class DeckSkillView : MonoBehaviour
{

    [SerializeField] private RawImage icon;

    [SerializeField] private Text textCommonDesc;

    [SerializeField] private Text textBattleName;

    [SerializeField] private Text textBattleDesc;

    public void Init()
    {
        icon.gameObject.SetActive(false);
        textBattleName.gameObject.SetActive(false);
        textBattleDesc.gameObject.SetActive(false);
        textCommonDesc.gameObject.SetActive(false);
    }

    public void SetBattleDesc(string name, string desc)
    {
        textBattleName.text = name;
        textBattleDesc.text = desc;

        textBattleName.gameObject.SetActive(true);
        textBattleDesc.gameObject.SetActive(true);
    }

    public void SetCommonDesc(string desc)
    {
        textCommonDesc.text = desc;
        textCommonDesc.gameObject.SetActive(true);
    }

    public void SetIcon(string unit_id, string skill_id)
    {
        string url = HttpManager.CreateContentsPath(0, 10, skill_id, ".png", unit_id, "_skill");
        new HttpTextureManager(this).LoadTexture(0, url, icon.gameObject, true);
        icon.gameObject.SetActive(true);
    }
}
