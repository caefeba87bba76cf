/*
 * Builds one deck preview in a party slider from a DeckInfo and offers a jump to deck editing.
 * Init instantiates one icon per unit. The first three go under the main area and the rest under
 * the support area.
 */
using Entity;
using Entity.Common;
using static Entity.UnitEntity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestPartySliderDeck : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _MainUnit;
    [SerializeField]
    private GameObject _SupportUnit;
    [SerializeField]
    private GameObject _UnitImage;

    private DeckEntity.DeckInfo _DeckInfo;
    #endregion

    #region FUNCTION
    public void Init(GameObject deckListObject, DeckEntity.DeckInfo deckInfo)
    {
        _DeckInfo = deckInfo;
        int count = 0;

        foreach (UnitInfo info in _DeckInfo.unit_list)
        {
            //生成物
            GameObject obj = Instantiate(_UnitImage);
            //親
            GameObject parent = null;

            if (count <= 2)
            {
                //親がメインならメインユニットのサイズを変更
                parent = _MainUnit;
                // The main area is widened each time to fit all icons so far plus 20 each, e.g.
                // 100-wide icons give 120, then 240, then 360.
                _MainUnit.GetComponent<RectTransform>().sizeDelta = new Vector2((obj.GetComponent<RectTransform>().sizeDelta.x + 20) * (count + 1), _MainUnit.GetComponent<RectTransform>().sizeDelta.y);
            }
            else
            {
                //サポートなら何も変更しない
                parent = _SupportUnit;
            }

            // Passing false keeps the icon's local layout values instead of preserving its world
            // position.
            obj.transform.SetParent(parent.transform, false);

            SetImage(info.unit_id, obj, info);
            ++count;
        }
    }

    public void OnClickDeck()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // The deck id goes into the shared ApiCommonDto before the confirm popup. OK calls
        // GlobalMenu.OnParty; cancel only plays a sound.
        ApiCommonDto._deckId = _DeckInfo.deck_id;
        CommonLoading.Instance.SystemPopup("確認", "デッキ編成画面へ遷移しますか？", SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnParty, OnCacheClearCancel, true, "OK", "キャンセル");
    }
    public void OnCacheClearCancel()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
    }
    /// <summary>
    /// アイコン画像をセットする
    /// </summary>
    private void SetImage(string imageId, GameObject attachObject, UnitInfo unitInfo)
    {
        // キャラクター表示用の画像を取得する。
        attachObject.GetComponent<CommonIconView>().SetUnitIcon(imageId, unitInfo.rarity, unitInfo.attribute_id, unitInfo.awake_rank, true);
        // The level label is set after the unit icon on the same CommonIconView.
        attachObject.GetComponent<CommonIconView>().SetLevel(unitInfo.unit_lv);

    }
    #endregion
}
