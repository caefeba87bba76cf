/*
 * Scales a target transform from two-finger pinch or mouse wheel input each frame, keeping the
 * scale between 1 and _maxScale. IsPinching tells other code whether this frame changed the scale
 * through either input.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    [SerializeField]
    private Transform _targetObject;
    [SerializeField]
    private float _maxScale = 2;
    [SerializeField] private GameObject _syncScrollRect;
    public float perspectiveZoomSpeed = 0.2f;
    public float orthoZoomSpeed = 0.2f;

    private bool _isPinching;
    public bool IsPinching
    {
        // Reads false whenever the component is disabled, even if the last Update set the flag.
        get { return enabled && _isPinching; }
    }
    public bool _useMouseWheel = false;

    void Update()
    {
        // Cleared at the start of every frame, so it stays true only for frames with pinch or
        // wheel input; exactly two touches count as a pinch.
        _isPinching = false;

        // ピンチ検出

        if (Input.touchCount == 2)
        {
            // 2本目のタッチを検出

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // 距離
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            // Example: distance going from 100 to 110 gives 10, times 0.2 is 2 passed to
            // AddScale.
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // 距離の変化分
            float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;
            // 拡大
            AddScale(deltaMagnitudeDiff * orthoZoomSpeed);
            // ピンチ中
            _isPinching = true;
        }
        else
        {
            // With any touch count other than two the wheel is read instead; the axis is negated,
            // so an axis value of 0.1 becomes -0.1 and AddScale receives -0.02 at the default
            // speed.
            var delta = -Input.GetAxis("Mouse ScrollWheel");
            if (delta != 0)
            {
                // Set true on the first wheel input and never cleared here.
                _useMouseWheel = true;

                AddScale(delta * orthoZoomSpeed);

                _isPinching = true;
            }
        }
    }

    /// <summary>
    /// 拡大
    /// </summary>
    /// <param name="value"></param>
    private void AddScale(float value)
    {
        // オブジェクトの拡大
        var scaleX = _targetObject.localScale.x;
        var scaleY = _targetObject.localScale.y;
        scaleX += value;
        scaleY += value;
        // Both axes are clamped to [1, _maxScale] separately and z is forced to 1; for example,
        // 1.9 plus 0.3 with a maximum of 2 becomes 2.
        scaleX = Mathf.Clamp(scaleX, 1, _maxScale);
        scaleY = Mathf.Clamp(scaleY, 1, _maxScale);
        _targetObject.localScale = new Vector3(scaleX, scaleY, 1);
    }

    /// <summary>
    /// Restores scale 1 on all axes; Unity also calls a method with this name in the editor when
    /// the component is reset.
    /// </summary>
    public void Reset()
    {
        _targetObject.localScale = new Vector3(1f, 1f, 1f);
    }
}
