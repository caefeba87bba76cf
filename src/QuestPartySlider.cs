/*
 * Shows the decks as a wrapping carousel. SetDeckList builds deck views padded at both ends, and
 * QuestPartySliderScrollRect gets a 1-based current index that the arrow buttons step around. Init
 * must set _DeckList before Reset and SetDeckList run, because building reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestPartySlider : MonoBehaviour
{
    [SerializeField] private GameObject _LeftArrow;
    [SerializeField] private GameObject _RightArrow;
    [SerializeField] private GameObject _UnitList;
    [SerializeField] private GameObject _ParentUnitList;
    [SerializeField] private QuestPartySliderScrollRect _QuestPartySliderScrollRect;

    private List<Entity.DeckEntity.DeckInfo> _DeckList;
    private List<GameObject> _DeckGameObjectList = new List<GameObject>();

    public void Init(List<Entity.DeckEntity.DeckInfo> deckList, int deckIndex)
    {
        _DeckList = deckList;

        Reset();
        SetDeckList();
    
        _LeftArrow.SetActive(true);
        _RightArrow.SetActive(true);

        _QuestPartySliderScrollRect.Init(this, _UnitList, deckIndex + 1, deckList.Count);
    }

    public void OnClickLeftArrow()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // Left from position 1 wraps to the last deck, e.g. with 3 decks, 1 goes to 3; otherwise
        // the index steps down. The scroll rect then redraws.
        if(_QuestPartySliderScrollRect._CurrentIndex <= 1)
        {
            _QuestPartySliderScrollRect._CurrentIndex = _DeckList.Count;
        }
        else
        {
            _QuestPartySliderScrollRect._CurrentIndex--;
        }
        _QuestPartySliderScrollRect.UpdateSlideView();
    }

    public void OnClickRightArrow()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // Right from the last position wraps to 1, e.g. with 3 decks, 3 goes to 1; otherwise the
        // index steps up before the redraw.
        if(_QuestPartySliderScrollRect._CurrentIndex >= _DeckList.Count)
        {
            _QuestPartySliderScrollRect._CurrentIndex = 1;
        }
        else
        {
            _QuestPartySliderScrollRect._CurrentIndex++;
        }
        _QuestPartySliderScrollRect.UpdateSlideView();
    }

    public void Reset()
    {
        foreach (var deck in _DeckGameObjectList)
        {
            Destroy(deck);
        }
        _DeckGameObjectList.Clear();
    }

    /// <summary>
    /// Builds Count + 2 views: position 0 shows the last deck, positions 1 to Count show the decks
    /// in order, and a copy of position 1 is added at the end. Example: decks A, B, C give C, A, B,
    /// C, A, so each real deck sits at the 1-based index the scroll rect uses. An empty deck list
    /// throws, because index Count - 1 is -1.
    /// </summary>
    private void SetDeckList()
    {
        // デッキ生成
        for(int i = 0; i < _DeckList.Count + 1; i++)
        {
            GameObject deckObject = Instantiate(_UnitList);
            deckObject.transform.SetParent(_ParentUnitList.transform, false);
            deckObject.SetActive(true);
            if (i == 0)
            {
                deckObject.GetComponent<QuestPartySliderDeck>().Init(deckObject, _DeckList[_DeckList.Count - 1]);
            }
            else
            {
                deckObject.GetComponent<QuestPartySliderDeck>().Init(deckObject, _DeckList[i - 1]);
            }

            _DeckGameObjectList.Add(deckObject);
        }

        // The end copy is cloned from the already built first-deck view rather than initialised
        // again.
        GameObject newDeckObject = Instantiate(_DeckGameObjectList[1]);
        newDeckObject.transform.SetParent(_ParentUnitList.transform, false);
        _DeckGameObjectList.Add(newDeckObject);
    }
}
