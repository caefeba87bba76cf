/*
 * Plays a one-shot Spine "touch" animation at each tap or left click outside the battle scene,
 * moving this UI object to the tap point first. EffectComplete hides the graphic again when an
 * animation on the state completes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Helper
{
    public class TouchEffectHelper : SingletonMonoBehaviourFast<TouchEffectHelper>
    {
        [SerializeField] GameObject _Canvas = null;

        int trackIndex = 0;

        // Update is called once per frame
        void Update()
        {
            var sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "SCENE_BATTLE") { return; }
            // Taps are ignored while Time.timeScale is 0.
            if (Input.GetMouseButtonDown(0) && Time.timeScale != 0)
            {
                Vector3 screenPos = Input.mousePosition;
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
                Vector3 viewPos = Camera.main.WorldToViewportPoint(worldPos);
                float UIWidth = _Canvas.GetComponent<RectTransform>().sizeDelta.x;
                float UIHeight = _Canvas.GetComponent<RectTransform>().sizeDelta.y;
                // Example: viewport (0.75, 0.5) on an 800 by 600 canvas gives (200, 0), an offset
                // from the canvas centre.
                Vector3 offset = new Vector3(viewPos.x * UIWidth - UIWidth * 0.5f, viewPos.y * UIHeight - UIHeight * 0.5f, 0);
                gameObject.GetComponent<RectTransform>().localPosition = new Vector3(offset.x, offset.y, 0);

                SkeletonGraphic effect = gameObject.GetComponent<SkeletonGraphic>();
                // A Complete handler is added on each tap; ClearTrack then SetAnimation restarts
                // the non-looping animation from its start.
                effect.AnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate(EffectComplete);
                effect.AnimationState.ClearTrack(trackIndex);
                effect.AnimationState.SetAnimation(trackIndex, "touch", false);
                effect.enabled = true;
            }
        }

        void EffectComplete(TrackEntry trackEntry)
        {
            // 再生終了 TouchEffect非アクティブ化
            gameObject.GetComponent<SkeletonGraphic>().enabled = false;
        }
    }
}
