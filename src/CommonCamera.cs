/*
 * Start marks the object to survive scene loads and stores it in _camera, or destroys the object
 * if _camera is already set.
 */
using UnityEngine;

public class CommonCamera : SingletonMonoBehaviourFast<CommonCamera>
{
	private GameObject _camera;

	private void Start()
	{
		if (_camera != null)
			{
				Object.Destroy(base.gameObject);
				return;
			}
		Object.DontDestroyOnLoad(base.gameObject);
		_camera = base.gameObject;
	}
}
