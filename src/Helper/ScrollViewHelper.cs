/*
 * Tunes a ScrollRect on the same object and lets short drags act as clicks on the selected toggle
 * or button. OnBeginDrag stores the pointer position and the currently selected object, and
 * OnEndDrag reads both back to decide whether the gesture was a tap. SetHeaderItem scrolls so that
 * a given child sits at the top of the view. Start, OnEnable and SetHeaderItem expect a ScrollRect
 * on this GameObject and look it up with GetComponent.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Helper
{
    public class ScrollViewHelper : MonoBehaviour,IBeginDragHandler,
        IEndDragHandler
    {
        /// <summary>
        /// Pointer travel in screen pixels below which a drag still counts as a tap.
        /// </summary>
        private const float MAX_DISTANCE = 30.0f;//最大移動範囲
        private Vector2 startPos;
        private GameObject target;

        void Start()
        {

            var scrollRect = gameObject.GetComponent<ScrollRect>();
            //慣性
            scrollRect.elasticity = 0.2f;
            scrollRect.decelerationRate = 0.135f;
            scrollRect.scrollSensitivity = 2;
            scrollRect.inertia = true;
            // スクロールバー調整.
            var viewPort = scrollRect.viewport.GetComponent<RectTransform>();
            viewPort.anchorMin = new Vector2(0, 0);
            viewPort.anchorMax = new Vector2(1, 1);
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
        }
        void OnEnable()
        {
            var scrollRect = gameObject.GetComponent<ScrollRect>();
            // The scroll position is reset only when a vertical scrollbar is assigned, and it is
            // kept as it was in the scene named SCENE_STORY.
            if (scrollRect.verticalScrollbar != null)
            {
                var sceneName = SceneManager.GetActiveScene().name;
                if (sceneName != "SCENE_STORY")
                {
                    // A normalized position of 1 is the top of the content, so re-enabling jumps
                    // back to the start of the list.
                    GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
                }
            }
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            startPos = eventData.position;
            // The target is whatever the EventSystem marks as selected when the drag begins, and
            // it may be null.
            target = EventSystem.current.currentSelectedGameObject;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // ターゲットがなければ終了.
            if (target == null)
            {
                return; 
            }
            // 移動量が最大値以下ならば.
            var distance = Vector2.Distance(startPos, eventData.position);
            // Example: a drag from (100,100) to (110,115) covers about 18 pixels, under 30, so it
            // triggers the click; a 40 pixel drag does not.
            if (distance < MAX_DISTANCE)
            {
                // OnClickを呼び出す.
                var toggle = target.GetComponent<Toggle>();
                var button = target.GetComponent<Button>();
                // A toggle wins over a button when both are present; the toggle is flipped
                // directly, and ToggleHelper, if attached, plays its click sound.
                if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                    // OnClickEventを呼び出す.
                    var toggleHelper = target.GetComponent<ToggleHelper>();
                    if (toggleHelper != null)
                    {
                        toggleHelper.OnClickEvent();
                    }
                }
                else if (button != null)
                {
                    button.onClick.Invoke();
                }
            }
        }

        //ヘッダー用アイテムを先頭に下げる.
        //引数:item=対象アイテム
        public void SetHeaderItem(GameObject item)
        {
            var parentRect = gameObject.GetComponent<ScrollRect>();

            // The sizes are read after a short timer rather than at once, and AddTo(this) disposes
            // the subscription if this component is destroyed first.
            Observable.Timer(TimeSpan.FromSeconds(0.001f)).Subscribe(_ =>
            {
                //▼ポジサイズフィット用.
                float contensSizeY = parentRect.content.sizeDelta.y;
                float scrollViewSizeY = parentRect.GetComponent<RectTransform>().sizeDelta.y;
                float localPosY = Mathf.Abs(item.GetComponent<RectTransform>().localPosition.y);
                float contenstSizeY_ = Mathf.Abs(contensSizeY - scrollViewSizeY);
                // Example: content height 1000, view height 400 and item at y -300 give 300 / 600
                // = 0.5 and a normalized position of 0.5; an item at y -600 or lower clamps to 1
                // and scrolls to the bottom (0).
                float posPos = Mathf.Clamp(Mathf.Abs(localPosY / contenstSizeY_),0,1);
                gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = Mathf.Abs(posPos-1);
                //▲ポジサイズフィット用.
            }).AddTo(this);
        }
    }
}
