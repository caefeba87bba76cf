/*
 * On a left mouse press while time is not paused, casts a ray from the camera. If the ray hits an
 * object named "ZoneCollider", this object moves to the clicked world point with z set to 0.
 * ResetPosition puts it back at the origin.
 */
using UnityEngine;

public class GachaPickupZone : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && Time.timeScale != 0f)
		{
			Ray ray = this._MainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit raycastHit = default(RaycastHit);
			if (Physics.Raycast(ray.origin, ray.direction, out raycastHit, float.PositiveInfinity) && raycastHit.collider.gameObject.name == "ZoneCollider")
			{
				Vector3 vector = this._MainCamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
				vector = new Vector3(vector.x, vector.y, 0f);
				base.gameObject.transform.position = vector;
			}
		}
	}

	
	public void ResetPosition()
	{
		base.gameObject.transform.position = new Vector3(0f, 0f, 0f);
	}

	
	[SerializeField]
	private GameObject _MainCamera;
}
