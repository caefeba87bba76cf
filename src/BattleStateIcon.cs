/*
 * Toggles state-effect icons by matching child object names to an effect type id, and can destroy
 * its own GameObject after a delay.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class BattleStateIcon : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> _StateList;
	public void SetActive(int effectTypeId, bool active)
	{
		// Every list entry whose name equals the id's decimal text is switched, and an id with no
		// match changes nothing.
		foreach (GameObject current in this._StateList)
		{
			if (current.name == effectTypeId.ToString())
			{
				current.SetActive(active);
			}
		}
	}
	public void AllUnActive()
	{
		foreach (GameObject current in this._StateList)
		{
			current.SetActive(false);
		}
	}
	public void TimerDestory(double waiteTime = 1.0)
	{
		UniRx.Observable.Timer(TimeSpan.FromSeconds(waiteTime)).Subscribe(delegate(long _)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}).AddTo(this);
	}
}
