using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a wait, as a coroutine: StartCoroutine(deferredInvoke(seconds, action)).
/// </summary>
public static class WaitActionTimeHelper
{
	public static IEnumerator deferredInvoke(float waitTime, Action action)
	{
		yield return new WaitForSeconds(waitTime);
		action();
	}
}
