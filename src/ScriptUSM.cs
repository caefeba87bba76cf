/*
 * Plays a USM movie through CRIWARE's CriManaMovieControllerForUI in the story view. Init places
 * this object under StoryViewManager's script control root and calls LoadUSM, which replaces any
 * previous movie child with a new one carrying a RawImage and the controller, set from USMData's
 * loop, additive and path fields and set to play on start. When _movieFinishDestroy is 1, Update
 * watches the player and asks StoryViewManager to delete this object once playback reaches
 * PlayEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using CRIWARE;

/// <summary>
/// USMタグのスクリプト
/// </summary>
public class ScriptUSM : ScriptBaseControl
{
	/// <summary>
	/// 読み込んだデータ
	/// </summary>
	private USMData _data;

	/// <summary>
	/// The child that carries the movie controller; LoadUSM replaces it and Update polls it.
	/// </summary>
	private GameObject _controlObject;

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="data">読み込みデータ</param>
	public void Init(USMData data)
	{
		//読み込んだデータを取得し処理
		gameObject.name = data._objectName;
		gameObject.transform.SetParent(StoryViewManager.Instance._scriptContolTransform);
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		gameObject.transform.SetSiblingIndex(data._depth);
		// An existing RectTransform is reused instead of adding a second one.
		if (gameObject.GetComponent<RectTransform>() == null)
		{
			gameObject.AddComponent<RectTransform>();
		}
		gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(data._x, data._y, 1);

		// _data must be set before LoadUSM, which reads its size, flags and file fields.
		_data = data;

		// 一時リストに追加する
		SetToScriptGameObjectList();

		//動画読み込み
		LoadUSM();
	}

	/// <summary>
	/// 動画の読み込み
	/// </summary>
	public void LoadUSM()
	{
		// Calling LoadUSM again destroys the old movie child first, so only one controller plays
		// at a time.
		if (_controlObject != null)
		{
			Destroy(_controlObject);
		}
		_controlObject = new GameObject();

		_controlObject.transform.SetParent(this.transform, false);

		_controlObject.transform.localScale = new Vector3(1, 1, 1);
		
		_controlObject.AddComponent<RectTransform>().sizeDelta
			= new Vector4((float)_data._sizex, (float)_data._sizey);
		_controlObject.transform.localPosition = new Vector3(0, 0, 0);
		_controlObject.transform.SetSiblingIndex(_data._depth);

		_controlObject.AddComponent<RawImage>();
		_controlObject.AddComponent<CriManaMovieControllerForUI>();

		// Only a value of exactly 1 enables loop; any other value turns it off.
		if (_data._loop == 1)
		{
			_controlObject.GetComponent<CriManaMovieControllerForUI>().loop = true;
		}
		else
		{
			_controlObject.GetComponent<CriManaMovieControllerForUI>().loop = false;
		}

		if (_data._additivemode == 1)
		{
			_controlObject.GetComponent<CriManaMovieControllerForUI>().additiveMode = true;
		}
		else
		{
			_controlObject.GetComponent<CriManaMovieControllerForUI>().additiveMode = false;
		}

		// 動画ファイルのURL作成
		string filepath = Manager.HttpManager.CreateContentsPath(
			Define.DefineApi.AssetPopulationAmount.DEFAULT
			, int.Parse(_data._fileTypeID)
			, _data._fileName
			, ".usm"
			, _data._subFolder
			, _data._fileOption
		);
		
		_controlObject.GetComponent<CriManaMovieControllerForUI>().moviePath = filepath;
		_controlObject.GetComponent<RawImage>().enabled = true;
		// With playOnStart set, the controller starts playback by itself, so nothing here calls
		// play.
		_controlObject.GetComponent<CriManaMovieControllerForUI>().playOnStart = true;

	}

	/// <summary>
	/// Updateは毎フレーム呼ばれる
	/// </summary>
	private void Update()
	{
		// The null check and the destroy flag come first, so the player status is only polled for
		// movies marked to delete themselves.
		if ((_controlObject != null) &&
			(_data._movieFinishDestroy == 1))
		{
			// 終了時に削除
			if (_controlObject.GetComponent<CriManaMovieControllerForUI>().player.status == CriMana.Player.Status.PlayEnd)
			{
				// The whole object, not just the movie child, is handed to StoryViewManager for
				// deletion.
				StoryViewManager.Instance.SeachObjectAndDelete(this.gameObject);
			}
		}
	}
}
