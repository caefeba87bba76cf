/*
 * Shows, one at a time, each unit from the last gacha execution that carries a non-empty comment,
 * and pages through that comment line by line before moving on to the next unit. Init filters the
 * execution list into _NewUnitList and calls UpdateUnitView. OnClick first advances the comment
 * line, then the unit, and once both are used up it unloads the unit sound cue sheets and changes
 * scene. UpdateUnitView resets the panel, swaps the previous unit's cue sheet for the current one
 * and splits the comment into _CommentList. _NewUnitCount and _CommentCount are the two shared
 * cursors.
 */
using System;
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class GachaFirstUnitView : SingletonMonoBehaviourFast<GachaFirstUnitView>
{
	
	/// <summary>
	/// Precondition: at least one entry in gacha_exec_list has a comment, because UpdateUnitView
	/// reads _NewUnitList[0] right away.
	/// </summary>
	public void Init()
	{
		base.StartCoroutine(SingletonMonoBehaviourFast<CriSoundManager>.Instance.BGMRegistToPlay("CS-BGM-Story", 5002));
		this._NewUnitList.Clear();
		foreach (UserGachaDto.GachaExecInfo gachaExecInfo in ApiCommonDto.userGachaExec.gacha_exec_list)
		{
			if (!string.IsNullOrEmpty(gachaExecInfo.comment))
			{
				this._NewUnitList.Add(gachaExecInfo);
			}
		}
		Debug.Log(this._NewUnitList.Count);
		this._NewUnitCount = 0;
		this.UpdateUnitView();
	}

	
	public void OnClick()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		if (this._CommentList.Count - 1 > this._CommentCount)
		{
			this._CommentCount++;
			this._UnitComment.GetComponent<Text>().text = this._CommentList[this._CommentCount];
			return;
		}
		if (this._NewUnitList.Count - 1 > this._NewUnitCount)
		{
			this._NewUnitCount++;
			this.UpdateUnitView();
			return;
		}
		// After the last unit, the cue sheet of every executed entry is removed, not only of the
		// commented ones, before the scene changes.
		foreach (UserGachaDto.GachaExecInfo gachaExecInfo in ApiCommonDto.userGachaExec.gacha_exec_list)
		{
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + gachaExecInfo.unit_image_id);
		}
		// In the tutorial, control returns to the opening scene. Otherwise the base BGM plays and
		// the gacha scene is loaded with view type 1.
		if (ApiCommonDto.tutorialFlag)
		{
			OpeningSceneManager._updateFlag = true;
			NextSceneManager._nextSceneName = "SCENE_OPENING";
			SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
			return;
		}
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(1, "CS-BGM-Base", 2001);
		ApiCommonDto.gachaViewType = 1;
		NextSceneManager._nextSceneName = "SCENE_GACHA";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}

	
	private void UpdateUnitView()
	{
		// Reset clears _CommentList and zeroes _CommentCount, so the lines of each unit's comment
		// always start at index 0.
		this.Reset();
		UserGachaDto.GachaExecInfo gachaExecInfo = this._NewUnitList[this._NewUnitCount];
		// Only the previous unit's cue sheet is removed here; the current unit's sheet is removed
		// by OnClick's final loop.
		if (0 <= this._NewUnitCount - 1)
		{
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + this._NewUnitList[this._NewUnitCount - 1].unit_image_id);
		}
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet("CS-SE-Unit" + gachaExecInfo.unit_image_id);
		// A comment such as "a\nb" becomes two pages, "a" and "b".
		string[] array = gachaExecInfo.comment.Split(new char[]
		{
			'\n'
		});
		foreach (string text in array)
		{
			Debug.Log(text);
			this._CommentList.Add(text);
		}
		Debug.Log(this._CommentCount);
		this._UnitComment.GetComponent<Text>().text = this._CommentList[this._CommentCount];
		this.loadUnitImage(gachaExecInfo.unit_image_id);
		this._UnitName.GetComponent<Text>().text = gachaExecInfo.unit_name;
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(4, "CS-SE-Unit" + gachaExecInfo.unit_image_id, 2);
		// The next-tap marker appears only when the comment has more than one line.
		if (this._CommentList.Count - 1 > this._CommentCount)
		{
			this._NextTap.SetActive(true);
		}
	}

	
	private void loadUnitImage(string unitImageId)
	{
		string text = HttpManager.CreateContentsPath(0, 10, unitImageId, ".png", unitImageId, "_m");
		new HttpTextureManager(this).LoadTexture(0, text, this._UnitImage, true, null);
	}

	 
	private void Reset()
	{
		this._UnitImage.GetComponent<RawImage>().texture = null;
		this._UnitComment.GetComponent<Text>().text = string.Empty;
		this._UnitName.GetComponent<Text>().text = string.Empty;
		this._NextTap.SetActive(false);
		this._CommentList.Clear();
		this._CommentCount = 0;
	}

	
	[SerializeField]
	private GameObject _UnitImage;

	
	[SerializeField]
	private GameObject _UnitName;

	
	[SerializeField]
	private GameObject _UnitComment;

	
	[SerializeField]
	private GameObject _NextTap;

	
	/// <summary>
	/// Index of the comment line shown for the current unit.
	/// </summary>
	private int _CommentCount;

	
	/// <summary>
	/// Index into _NewUnitList of the unit being shown.
	/// </summary>
	private int _NewUnitCount;

	 
	private List<UserGachaDto.GachaExecInfo> _NewUnitList = new List<UserGachaDto.GachaExecInfo>();

	 
	private List<string> _CommentList = new List<string>();
}
