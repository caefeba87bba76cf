/*
 * Puts a vertex-animated image into the story view. Init places the object, then either sizes a
 * plain white fill when no file name is given, or builds a content URL and loads the texture into
 * a hidden, zero-scale RawImage child. When the load finishes, the callback moves that texture
 * onto a new UGUIVertexAnimationImage, passes it size and quake settings, and applies the
 * per-vertex weights. _data and the temporary child are shared between Init and the callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGUIVertexAnimationImageタグのスクリプト
/// </summary>
public class ScriptUGUIVertexAnimationImage : ScriptBaseControl
{
	/// <summary>
	/// デフォルト画像がない時の画像のX幅
	/// </summary>
	public static int NULL_IMAGE_DEFAULT_WIDTH = 1920;
	/// <summary>
	/// デフォルト画像がない時の画像のY幅
	/// </summary>
	public static int NULL_IMAGE_DEFAULT_HEIGHT = 1080;

	/// <summary>
	/// 読み込んだデータ
	/// </summary>
	private UGUIVertexAnimationImageData _data;

	/// <summary>
	/// 画像読み込み用ダミーオブジェクト
	/// </summary>
	GameObject _loadImageDummyObject;

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="data">読み込みデータ</param>
	public void Init(UGUIVertexAnimationImageData data)
	{
		_data = data;

		// 一時リストに追加する
		SetToScriptGameObjectList();

		gameObject.name = data._objectName;
		transform.SetParent(StoryViewManager.Instance._scriptContolTransform, false);
		transform.localScale = new Vector3(1, 1, 1);
		transform.SetSiblingIndex(_data._depth);
		// Unlike the depth, the z position here is fixed at 0.
		gameObject.AddComponent<RectTransform>().anchoredPosition3D = new Vector3(_data._x, _data._y, 0);

		// 画像読み込み用ダミーオブジェクトの作成
		_loadImageDummyObject = new GameObject("画像作成");
		_loadImageDummyObject.transform.SetParent(gameObject.transform, false);
		// The loader child is made the first sibling so it sits behind the other children while it
		// exists.
		_loadImageDummyObject.transform.SetAsFirstSibling();		// 画像作成：0
		_loadImageDummyObject.AddComponent<RawImage>();
		_loadImageDummyObject.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// Zero alpha and zero scale keep the loader child invisible while the texture is fetched
		// into it.
		_loadImageDummyObject.transform.localScale = new Vector3(0,0,1);			// 非表示画像化

		// ファイル名が指定されていない時はNULL画像を読み込む(スマホ画面と同サイズの塗りつぶし画像)
		if (string.IsNullOrEmpty(_data._fileName))
		{
			gameObject.AddComponent<RawImage>().texture = null;
			gameObject.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			// The white fill scales the default 1920 by 1080 by _size, for example _size 0.5 gives
			// 960 by 540.
			gameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(NULL_IMAGE_DEFAULT_WIDTH * _data._size, NULL_IMAGE_DEFAULT_HEIGHT * _data._size);
		}
		else
		{
			// 画像ファイルのURL作成
			string filepath = Manager.HttpManager.CreateContentsPath(
				Define.DefineApi.AssetPopulationAmount.DEFAULT
				, int.Parse(_data._fileTypeID)
				, _data._fileName
				, ".png"
				, _data._subFolder
				, _data._fileOption
			);
			
			// 画像の読み込み
			Manager.HttpTextureManager textureManager = new Manager.HttpTextureManager(this);
			textureManager.LoadTexture(
				Define.DefineApi.AssetPopulationAmount.DEFAULT
				, filepath
				, _loadImageDummyObject
				, false
				, LoadFinishCallback
			);
		}
	}

	/// <summary>
	/// 画像読み込みコールバック
	/// </summary>
	/// <param name="load_success"></param>
	private void LoadFinishCallback(bool load_success)
	{
		// Cloneされたマテリアルとテクスチャを起こす
		Texture texture = _loadImageDummyObject.GetComponent<RawImage>().texture;

		// Cloneされたので不必要になったオブジェクトの削除
		Destroy(_loadImageDummyObject);

		// コンポーネントの設置
		gameObject.AddComponent<UGUIVertexAnimationImage>();

		// テクスチャを格納
		gameObject.GetComponent<UGUIVertexAnimationImage>().SetTexture(texture);

		// 初期値の設定
		gameObject.GetComponent<UGUIVertexAnimationImage>().Init(_data._size,_data._quakeValue,_data._quakeTime);

		// Only positive weights are applied, each at its own _index in _vertexWeight; zero or
		// negative entries leave that vertex's value unchanged.
		for (int i = 0; i < _data._vertexWeightList.Count; i++)
		{
			if (_data._vertexWeightList[i]._weight > 0)
			{
				gameObject.GetComponent<UGUIVertexAnimationImage>()._vertexWeight[_data._vertexWeightList[i]._index] = _data._vertexWeightList[i]._weight;
			}
		}
	}
}
