/*
 * Plays a one-shot Spine text animation named after an effect type id, placed 135 units below its
 * spawn position, and destroys itself in OnFinish.
 */
using Spine.Unity;
using System;
using UnityEngine;

public class BattleStateText : MonoBehaviour
{
	public void SetText(int effectTypeId)
	{
		// Only y changes, while x and z keep their current local values.
		this.gameObject.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(this.gameObject.GetComponent<RectTransform>().localPosition.x, this.gameObject.GetComponent<RectTransform>().localPosition.y - 135f, this.gameObject.GetComponent<RectTransform>().localPosition.z);
		SkeletonGraphic skeletonGraphic = this.gameObject.GetComponent<SkeletonGraphic>();
		skeletonGraphic.startingLoop = false;
		skeletonGraphic.startingAnimation = effectTypeId.ToString();
	}
	public void OnFinish()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
