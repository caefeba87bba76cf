/*
 * Exposes this singleton's own GameObject and its local position to callers.
 */
using UnityEngine;
using uTools;

public class BattleUnitCenter : SingletonMonoBehaviourFast<BattleUnitCenter>
{
	public GameObject GameObject()
	{
		return this.gameObject;
	}

	public Vector3 LocalPosition()
	{
		return this.gameObject.transform.localPosition;
	}

}
