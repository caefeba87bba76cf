/*
 * Sets up the preview for the vertex animation image command panel. Init makes the preview object
 * under the editor root at the panel's position. InitImage fetches the named image through a
 * transparent dummy image. SetPreviewTexture then puts the texture on a UGUIVertexAnimationImage
 * with the panel's size, shake values and saved vertex weights. InitImage needs Init to have run
 * first, since it builds on _ControlObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for the vertex animation image command. _ControlObject is the preview: a
/// UGUIVertexAnimationImage under the editor root, whose vertex weights the command saves.
/// </summary>
public class UGUIVertexAnimationImageConfig : BaseConfig {
	public InputField _x = null;
	public InputField _y = null;
	public InputField _size = null;
	public InputField _depth = null;
	public InputField _filename = null;
	public InputField _fileTypeID = null;
	public InputField _subfolder = null;
	public InputField _fileoption = null;
	public InputField _quakeValue = null;
	public InputField _quakeTime = null;
	//編集時のデータの頂点の重み
	public List<UGUIVertexAnimationImageData.VertexWeightData> _vertexWeightList = new List<UGUIVertexAnimationImageData.VertexWeightData>();

	//画像読み込み用ダミーオブジェクト
	GameObject _loadImageDummyObject;

	/// <summary>
	/// _x and _y must hold integers. Editing loads the saved image at once; a new command waits for InitImage.
	/// </summary>
	public void Init(int editIndex = -1) {
		_ID = ScriptDataManager.SCRIPT_ID.UGUI_VERTEX_ANIMATION_IMAGE;
		_editIndex = editIndex;
		_ControlObject = new GameObject("頂点アニメーション");
		_ControlObject.transform.SetParent(EditorToolsManager.Instance.gameObject.transform, false);
		// As first sibling, the preview is drawn behind the editor root's other children.
		_ControlObject.transform.SetAsFirstSibling();
		_ControlObject.AddComponent<RectTransform>().anchoredPosition = new Vector2(int.Parse(_x.text), int.Parse(_y.text));
		EditOrAddButtonChange();
		if (_editIndex != -1) {
			InitImage();
		}
	}

	/// <summary>
	/// 画像ロード（ファイル名が空なら塗りつぶし画像）
	/// </summary>
	public void InitImage() {
		if (_filename.text == string.Empty) {
			// Nothing is fetched, so the preview is set at once.
			SetPreviewTexture(new Texture2D(ScriptUGUIVertexAnimationImage.NULL_IMAGE_DEFAULT_WIDTH, ScriptUGUIVertexAnimationImage.NULL_IMAGE_DEFAULT_HEIGHT));
			return;
		}
		_loadImageDummyObject = new GameObject("画像作成");
		_loadImageDummyObject.transform.SetParent(_ControlObject.transform, false);
		// Alpha 0 keeps the dummy invisible while the loader fills its texture.
		_loadImageDummyObject.AddComponent<RawImage>().color = new Color(1, 1, 1, 0);
		// _fileTypeID must hold an integer, and the file is looked up with the .png extension.
		string path = Manager.HttpManager.CreateContentsPath(Define.DefineApi.AssetPopulationAmount.DEFAULT, int.Parse(_fileTypeID.text), _filename.text, ".png", _subfolder.text, _fileoption.text);
		new Manager.HttpTextureManager(this).LoadTexture(Define.DefineApi.AssetPopulationAmount.DEFAULT, path, _loadImageDummyObject, false, LoadFinishCallback);
	}

	private void LoadFinishCallback(bool load_success) {
		// Destroying the dummy object does not destroy its texture, so the texture is read first
		// and kept for the preview.
		Texture texture = _loadImageDummyObject.GetComponent<RawImage>().texture;
		Destroy(_loadImageDummyObject);
		// On failure the dummy is still removed, and the preview keeps whatever it showed before.
		if (load_success) {
			SetPreviewTexture(texture);
		}
	}

	//プレビューに画像と揺れと頂点の重みを設定する
	private void SetPreviewTexture(Texture texture) {
		var image = _ControlObject.GetComponent<UGUIVertexAnimationImage>();
		// The component is reused when present, so loading again replaces the texture instead of
		// adding a second component.
		if (image == null) {
			image = _ControlObject.AddComponent<UGUIVertexAnimationImage>();
		}
		image.SetTexture(texture);
		image.Init(float.Parse(_size.text), float.Parse(_quakeValue.text), float.Parse(_quakeTime.text));
		foreach (var vertex in _vertexWeightList) {
			// The saved weights are applied after Init, by vertex index, so they are the weights
			// the preview shows.
			image._vertexWeight[vertex._index] = vertex._weight;
		}
	}
}
