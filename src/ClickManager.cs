using UnityEngine;

/// <summary>
/// Double-tap guard: a tap within CLICK_INTERVAL seconds of the last accepted one is ignored.
/// </summary>
public class ClickManager : SingletonMonoBehaviourFast<ClickManager>
{
	private const float CLICK_INTERVAL = 0.3f;

	private float _lastClickTime = float.MinValue;

	public bool isClickEvent()
	{
		if (Time.realtimeSinceStartup - _lastClickTime < CLICK_INTERVAL)
		{
			return false;
		}
		_lastClickTime = Time.realtimeSinceStartup;
		return true;
	}

	private void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
}
