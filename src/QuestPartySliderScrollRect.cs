/*
 * A ScrollRect that snaps a horizontal deck carousel to whole decks. Indexes run from 1 to
 * _MaxIndex, and index i places the content at x = -i × step, where step is the deck width plus
 * the layout spacing. When a drag ends, the new index is worked out from the drag direction and
 * the content position, moves at most one step from the start, and wraps at either end.
 * Mouse-wheel scrolling picks the nearest index at once, but Update snaps only after 0.1 s without
 * scroll events. Each snap reports index − 1 to QuestPartySelectView.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestPartySliderScrollRect : ScrollRect {
	private bool _IsDrag;
	private bool _IsScroll;
	private float _DragAdjust = 600f;
	private float _DeckWidth;
	public int _CurrentIndex;
	private int _MaxIndex;
	private int _StartIndex;
	private float _ContentStartPosition;
	private QuestPartySlider _QuestPartySlider;
	private RectTransform _ContentRectTransform;
	private GameObject _DeckItem;
	private float _WaitTime;

	public void Init(QuestPartySlider questPartySlider, GameObject questPartyDeck, int index, int maxIndex) {
		_QuestPartySlider = questPartySlider;
		_ContentRectTransform = content;
		// Step between decks, e.g. sizeDelta.x 980 + spacing 20 = 1000.
		_DeckWidth = questPartyDeck.GetComponent<RectTransform>().sizeDelta.x + _ContentRectTransform.GetComponent<HorizontalLayoutGroup>()
			.spacing;
		_CurrentIndex = index;
		_MaxIndex = maxIndex;
		UpdateSlideView();
	}

	public override void OnBeginDrag(PointerEventData eventData) {
		base.OnBeginDrag(eventData);
		_ContentStartPosition = _ContentRectTransform.anchoredPosition.x;
		_StartIndex = _CurrentIndex;
		_IsDrag = true;
	}

	public override void OnEndDrag(PointerEventData eventData) {
		base.OnEndDrag(eventData);
		StopMovement();
		// A smaller x than at drag start means the content moved left, toward higher indexes.
		if (_ContentStartPosition > _ContentRectTransform.anchoredPosition.x) {
			if (_CurrentIndex >= _MaxIndex) {
				_CurrentIndex = 1;
			} else {
				// With step 1000 the divisor is 400: start index 1 (x −1000) dragged to −1200
				// gives −1200/400 = −3, so 3, which the next check limits to 2.
				_CurrentIndex = -Mathf.RoundToInt(_ContentRectTransform.anchoredPosition.x / (_DeckWidth - _DragAdjust));
			}

			// A forward drag can advance at most one deck from the start index.
			if (_CurrentIndex - _StartIndex > 1) {
				_CurrentIndex = _StartIndex + 1;
			}
		} else {
			if (_CurrentIndex <= 1) {
				_CurrentIndex = _MaxIndex;
			} else {
				// With step 1000 the divisor is 1600: start index 3 (x −3000) dragged to −2800
				// gives −1.75, which rounds to −2, so index 2.
				_CurrentIndex = -Mathf.RoundToInt(_ContentRectTransform.anchoredPosition.x / (_DeckWidth + _DragAdjust));
			}

			// A backward drag can move back at most one deck.
			if (_StartIndex - _CurrentIndex > 1) {
				_CurrentIndex = _StartIndex - 1;
			}
		}

		// Snaps first, then clears _IsDrag so Update may handle pending scrolls again.
		UpdateSlideView();
		_IsDrag = false;
	}

	public override void OnScroll(PointerEventData eventData) {
		base.OnScroll(eventData);
		_IsScroll = true;
		_WaitTime = 0.1f;
		// Nearest deck, e.g. x −2400 / 1000 = −2.4, which rounds to −2, so index 2; 0 or below
		// wraps to _MaxIndex, and above _MaxIndex wraps to 1.
		_CurrentIndex = -Mathf.RoundToInt(_ContentRectTransform.anchoredPosition.x / _DeckWidth);
		if (_CurrentIndex <= 0) {
			_CurrentIndex = _MaxIndex;
		}

		if (_CurrentIndex >= _MaxIndex + 1) {
			_CurrentIndex = 1;
		}
	}

	public void UpdateSlideView() {
		// For example, index 2 with step 1000 sets x to −2000.
		content.anchoredPosition = -new Vector2(_DeckWidth * _CurrentIndex, content.anchoredPosition.y);

		// The select view uses a 0-based deck index.
		QuestPartySelectView.Instance._DeckIndex = _CurrentIndex - 1;
		QuestPartySelectView.Instance.UpdateDeckNum();
	}

	/// <summary>
	/// Each wheel event resets _WaitTime to 0.1, so the snap happens once scrolling has been idle
	/// that long and no drag is active.
	/// </summary>
	private void Update() {
		if (_IsDrag) {
			return;
		}

		if (!_IsScroll) {
			return;
		}

		_WaitTime -= Time.deltaTime;
		if (_WaitTime >= 0) {
			return;
		}

		_IsScroll = false;
		_WaitTime = 0;
		UpdateSlideView();
	}
}
