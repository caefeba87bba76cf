/*
 * Keeps a toggle that is on in a no-switch-off group from being pressed again, and plays a system
 * sound effect on click. Start caches the Toggle and re-runs UpdateInteractable whenever its value
 * changes. A click plays the sound only when the toggle was interactable at pointer-down.
 */
using Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Helper
{
    public class ToggleHelper : MonoBehaviour,IPointerClickHandler,IPointerDownHandler
    {
        Toggle toggle;
        bool pointerDownFlag = false;
        // Use this for initialization
        void Start()
        {
            toggle = gameObject.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnValueChanged);
            UpdateInteractable();
        }

        void OnValueChanged(bool value)
        {
            UpdateInteractable();
        }

        void UpdateInteractable()
        {
            // In such a group the toggle that is on becomes non-interactable and one that is off
            // becomes interactable; a toggle with no group, or one that allows switch-off, is left
            // as it is.
            if (toggle.group != null && toggle.group.allowSwitchOff == false)
            {
                toggle.interactable = toggle.isOn == false;
            }
        }

        public void OnPointerDown(PointerEventData pointerEventData)
        {
            // The interactable state is captured at press time, so the click check uses the state
            // from before the release.
            pointerDownFlag = toggle.interactable;
        }

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            if (pointerDownFlag)
            {
                OnClickEvent();
            }
        }

        /// <summary>
        /// Also called by ScrollViewHelper when a short drag flips the toggle.
        /// </summary>
        public void OnClickEvent()
        {
            //SE再生
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        }
    }
}
