/*
 * Panel for placing an image. Init creates a transparent, draggable RawImage preview as
 * _ControlObject at the typed x and y, and loads its picture in edit mode. Each frame, Update
 * scales the picture's base size by the size input and syncs position both ways: dragging the
 * preview rewrites x and y, and typing new values moves it. The base class destroys the preview on
 * OK or Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageConfig : BaseConfig {
    public InputField _fileTypeID = null;
    public InputField _subFolder = null;
	public InputField _fileOption = null;
	public InputField _filename = null;
    public InputField _x = null;
    public InputField _y = null;
    /// <summary>
    /// Last position applied to the preview. Comparing against it tells a typed change apart from a
    /// drag.
    /// </summary>
    public float           _lastx;
    public float           _lasty;
    public InputField _size = null;
	public InputField _depth = null;
    /// <summary>
    /// Base size of the picture: its pixel size, or the null-image default when no file is named.
    /// The size input multiplies it, and it stays (0, 0) until InitImage or a successful load sets
    /// it.
    /// </summary>
    private Vector2        _baseSize;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.IMAGE_NORMAL;
        _editIndex = editIndex;
        _ControlObject = new GameObject("画像作成");
        _ControlObject.transform.SetParent(EditorToolsManager.Instance.gameObject.transform, false);
        // First sibling, so it renders behind the editor's other children.
        _ControlObject.transform.SetAsFirstSibling();
        _ControlObject.AddComponent<RawImage>();
        _ControlObject.AddComponent<uTools.uDragObject>();
        _ControlObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        _ControlObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        _ControlObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        // Both inputs must hold integers here, because int.Parse throws on empty or "-" text.
        _ControlObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(int.Parse(_x.text), int.Parse(_y.text));
        // Alpha 0 hides the preview until a picture or the null-image fallback is shown.
        _ControlObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
        _lastx = float.Parse(_x.text);
        _lasty = float.Parse(_y.text);
        _ControlObject.transform.localScale = new Vector3(1, 1, 1);
        EditOrAddButtonChange();
        if (_editIndex != -1) {
            // エディト用でロードしてるときはロードしてあげる
            InitImage();
        }
    }

    /// <summary>
    /// 画像ロード
    /// </summary>
    public void InitImage() {
        // 個別画像がNONEだったらNULL画像にする
        if (_filename.text == string.Empty) {
            _ControlObject.GetComponent<RawImage>().texture = null;
            // With no file name, the preview shows a plain opaque quad at the default null-image
            // size.
            _baseSize = new Vector2(ScriptImage.NULL_IMAGE_DEFAULT_WIDTH, ScriptImage.NULL_IMAGE_DEFAULT_HEIGHT);
            _ControlObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
        } else {
            // The path is built from type ID, name, ".png", subfolder and option, so the type ID
            // must parse as an integer.
            string psath = Manager.HttpManager.CreateContentsPath(0, int.Parse(_fileTypeID.text), _filename.text, ".png", _subFolder.text, _fileOption.text);
            Debug.Log(psath);
            new Manager.HttpTextureManager(this).LoadTexture(0, psath, _ControlObject,
                                      false, LoadFinishCallback);
        }
    }

    /// <summary>
    /// On success, the preview becomes visible and takes the texture's pixel size as its base size.
    /// On failure, it is hidden again.
    /// </summary>
    private void LoadFinishCallback(bool load_success) {
        if (load_success) {
            _ControlObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 1);
            _baseSize = new Vector2(_ControlObject.GetComponent<RawImage>().texture.width, _ControlObject.GetComponent<RawImage>().texture.height);
        } else {
            _ControlObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
        }
    }

    void Update() {
        if (this._ControlObject != null) {
            // Skips empty or lone "-" text, which appears while a negative number is being typed.
            // For example, a base of 200x100 with size "1.5" gives a sizeDelta of 300x150.
            if (_size.text != string.Empty && _size.text != "-") {
                var _setvec = _baseSize;
                _setvec *= float.Parse(_size.text);
                _ControlObject.GetComponent<RectTransform>().sizeDelta = _setvec;
            }
            var _vec = _ControlObject.transform.localPosition;
            if (_x.text != string.Empty && _y.text != string.Empty && _x.text != "-" && _y.text != "-") {
                // The inputs differ from the last applied values, so the preview moves to the
                // typed position.
                if (_lastx != float.Parse(_x.text) || _lasty != float.Parse(_y.text)) {
                    if (_x.text != string.Empty) {
                        _vec.x = int.Parse(_x.text);
                        _lastx = _vec.x;
                    }
                    if (_y.text != string.Empty) {
                        _vec.y = int.Parse(_y.text);
                        _lasty = _vec.y;
                    }
                    _ControlObject.GetComponent<RectTransform>().anchoredPosition = _vec;
                } else {
                    _lastx = _vec.x;
                    _lasty = _vec.y;
                    _x.text = ((int)_vec.x).ToString();
                    _y.text = ((int)_vec.y).ToString();
                    _ControlObject.GetComponent<RectTransform>().anchoredPosition = _vec;
                }
            }
        }
    }
}
