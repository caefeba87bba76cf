/*
 * Hands every caller the same UIVertex list, held only weakly, and builds a new list once the
 * garbage collector has reclaimed it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

static public class UIVerticesPool
{
	static WeakReference verticesBuffer;

	static public List<UIVertex> Get()
	{
		List<UIVertex> result = null;

		if (verticesBuffer != null)
		{
			result = verticesBuffer.Target as List<UIVertex>;
		}

		if (result == null)
		{
			result = new List<UIVertex>();
			verticesBuffer = new WeakReference(result);
		}

		return result;
	}
}
