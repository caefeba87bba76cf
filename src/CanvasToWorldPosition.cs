using UnityEngine;

/// <summary>
/// Puts an effect anchor, whose SPFX effects the effect camera draws in world space, over the
/// screen spot of a canvas object (the target), keeping the anchor's depth.
/// </summary>
public class CanvasToWorldPosition : MonoBehaviour {

	[SerializeField]
	private GameObject _Target;

	[SerializeField]
	private Camera _UICamera;

	[SerializeField]
	private Camera _EffectCamera;

	public void SetTarget(GameObject target){
		_Target = target;
	}

	public void SetWorldPosition(){
		Vector3 screenPosition = _UICamera.WorldToScreenPoint(_Target.transform.position);
		screenPosition.z = _EffectCamera.WorldToScreenPoint(transform.position).z;
		transform.position = _EffectCamera.ScreenToWorldPoint(screenPosition);
	}
}
