/*
 * Fills one scroll row of support character panels from
 * SupportCharacterView.Instance._sortedUnitList, taking the slice of the list that belongs to the
 * given row index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Manager;
using Entity;

/// <summary>
/// プロフィール・デッキ編成（サポートデッキ編成）スクロールに加工して表示の為のフレンド一人一人の人物情報表示用を管理するスクリプトクラス
/// </summary>
public class SupportCharaSelectPanelList : MonoBehaviour
{
	/// <summary>
	/// パネル群を管理するリスト
	/// </summary>
	[SerializeField]
	private List<GameObject> _ObjectList;

	public int GetObjectCount()
	{
		return _ObjectList.Count;
	}

	/// <summary>
	/// 外部よりパラメーターを設定される
	/// </summary>
	public void Init(int index_count)
	{
		//まず先に一度全部非表示にする
		foreach (var obj in _ObjectList)
		{
			obj.SetActive(false);

		}

		int count = 0;
		// The row index times the panel count gives the first list index; for example, with 4
		// panels, row 2 covers entries 8 to 11.
		int scroll_index = index_count * _ObjectList.Count;

		foreach (var obj in _ObjectList)
		{
			// Panels past the end of the list, or every panel when the list is null, stay hidden
			// from the first loop.
			if (SupportCharacterView.Instance._sortedUnitList != null && SupportCharacterView.Instance._sortedUnitList.Count > scroll_index + count)
			{
				_ObjectList[count].SetActive(true);
				_ObjectList[count].GetComponent<SupportCharaIcon>().Init(SupportCharacterView.Instance._sortedUnitList[scroll_index + count]);
			}
			count++;
		}
	}

}
