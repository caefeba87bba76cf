/*
 * Fires OnTapEvent when the first touch is released within 15 pixels of where it began and within
 * 0.2 seconds. It reads Input directly in Update, so a touch anywhere on screen counts, and the
 * pointer handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TapButton : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
{
    [SerializeField]
    private UnityEvent OnTapEvent;

    private Vector3 tapPoint;

    private const float MAX_DISTANCE_MOUSE = 5.0f;//最大移動範囲
    private const float MAX_DISTANCE_TAP = 15.0f;//最大移動範囲

    private float timerMax = 0.2f;
    [SerializeField]private float _timer = 0;
    void Update()
    {

        if (Input.touchCount > 0 )
        {
            Touch touch = Input.GetTouch(0);

            if(touch.phase == TouchPhase.Began)
            {
                _timer = timerMax;
                tapPoint = touch.position;
            }
            // Example: a release 10 pixels away after 0.15 s fires; after 0.25 s the timer is at
            // or below 0 and nothing happens.
            if (touch.phase == TouchPhase.Ended)
            {
                var distance = Vector2.Distance(tapPoint, touch.position);
                if (distance < MAX_DISTANCE_TAP)
                {
                    if (_timer > 0)
                    {
                        OnTapEvent.Invoke();
                    }
                }
            }
        }

        // The countdown runs after the touch checks, so a tap that begins and ends in one frame
        // still sees the full 0.2.
        if(_timer > 0)
        {
            _timer -= Time.deltaTime;
        }

    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
    }

}
