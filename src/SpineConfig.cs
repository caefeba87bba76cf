/*
 * Panel for placing a Spine skeleton. Init creates a draggable 300x300 white Image as
 * _parentObject at the typed x and y. SpineLoad loads an asset bundle and instantiates a
 * SkeletonGraphic inside it as _ControlObject. Each frame, Update scales the skeleton from the
 * size input and syncs the parent's position with the x and y inputs both ways.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Manager;

public class SpineConfig : BaseConfig {
    public InputField _fileTypeID = null;
    public InputField _subFolder = null;
    public InputField _imageID = null;
    public InputField _x = null;
    public InputField _y = null;
    public float           _lastx;
    public float           _lasty;
    public InputField _animationName = null;
    public InputField _size = null;
	public InputField _depth = null;
    /// <summary>
    /// Drag handle and position holder. The skeleton is its child, so moving it moves the skeleton
    /// too.
    /// </summary>
    private GameObject    _parentObject;

    /// <summary>
    /// Destroying the parent also destroys the skeleton under it, and _ControlObject drops its
    /// reference.
    /// </summary>
    void OnDestroy() {
        if (_parentObject != null) {
            Destroy(_parentObject);
        }
        _ControlObject = null;
    }
    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.SPINE_OBJECT;
        _editIndex = editIndex;
        _parentObject = new GameObject("spineObject");
        _parentObject.transform.SetParent(EditorToolsManager.Instance.gameObject.transform, false);
        _parentObject.AddComponent<Image>();
        _parentObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        _parentObject.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        _parentObject.AddComponent<uTools.uDragObject>().target = _parentObject.GetComponent<RectTransform>();
        // x and y must parse as integers here.
        _parentObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(int.Parse(_x.text), int.Parse(_y.text), 0);
        _lastx = float.Parse(_x.text);
        _lasty = float.Parse(_y.text);
        EditOrAddButtonChange();
        // In edit mode the skeleton loads at once. In add mode it appears only when SpineLoad is
        // called later.
        if (_editIndex != -1) {
            SpineLoad();
        }

    }
    public void SpineLoad() {
        var _subFolder_E = _subFolder.GetComponent<InputField>();
        var subFolder = _subFolder_E.text;
        var _imageID_E = _imageID.GetComponent<InputField>();
        var imageID = _imageID_E.text;

        // The bundle path comes from type ID, image ID, ".aba", subfolder and "_main". A missing
        // bundle logs an error and keeps any current skeleton.
        string assetbundlePath = Manager.HttpManager.CreateContentsPath(0, int.Parse(_fileTypeID.text), imageID, ".aba", subFolder, "_main");
        AssetBundle asset = Resources.LoadAssetBundle(assetbundlePath);
        if (asset == null) {
            Debug.LogError("AssetBundle not found.");
            return;
        }
        // The previous skeleton is destroyed, so repeated loads keep a single child.
        if (_ControlObject != null) {
            Destroy(_ControlObject);
        }
        _ControlObject = Instantiate(Resources.Load("Prefab/Story/SpineSkeletonGraphicPrefab")) as GameObject;
        _ControlObject.transform.SetParent(_parentObject.transform, false);
        _ControlObject.transform.localScale = new Vector3(float.Parse(_size.text), float.Parse(_size.text), 1.0f);
        _ControlObject.transform.localPosition = new Vector3(0, 0, 0);
        _ControlObject.transform.SetAsFirstSibling();
        _ControlObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        _ControlObject.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        _ControlObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        // The asset is named by the rule imageID + "_main_SkeletonData", so "101" looks up
        // "101_main_SkeletonData".
        var _skeletonDataAsset = asset.LoadAsset(imageID + "_main_SkeletonData", typeof(SkeletonDataAsset)) as SkeletonDataAsset;
        var _skG = _ControlObject.GetComponent<SkeletonGraphic>();
        _skG.enabled = true;
        _skG.skeletonDataAsset = _skeletonDataAsset;
        // The typed animation name becomes the looping starting animation.
        _skG.startingLoop = true;
        _skG.startingAnimation = _animationName.text;
        _ControlObject.SetActive(true);
    }

    void Update() {
        if (this._parentObject != null && this._ControlObject != null) {
            if (_size.text != string.Empty && _size.text != "-") {
                // Skips empty or "-" text. For example, size "0.5" halves the skeleton in x and y.
                _ControlObject.transform.localScale = new Vector3(float.Parse(_size.text), float.Parse(_size.text), 0.0f);
            }
            // Uses the same two-way sync as the image panel, but on the parent. A typed change
            // moves the parent; otherwise its dragged position is written back into x and y as
            // integers.
            var _vec = _parentObject.transform.localPosition;
            if (_x.text != string.Empty && _y.text != string.Empty && _x.text != "-" && _y.text != "-") {
                if (_lastx != float.Parse(_x.text) || _lasty != float.Parse(_y.text)) {
                    if (_x.text != string.Empty) {
                        _vec.x = int.Parse(_x.text);
                        _lastx = _vec.x;
                    }
                    if (_y.text != string.Empty) {
                        _vec.y = int.Parse(_y.text);
                        _lasty = _vec.y;
                    }
                    _parentObject.GetComponent<RectTransform>().anchoredPosition = _vec;
                } else {
                    _lastx = _vec.x;
                    _lasty = _vec.y;
                    _x.text = ((int)_vec.x).ToString();
                    _y.text = ((int)_vec.y).ToString();
                    _parentObject.GetComponent<RectTransform>().anchoredPosition = _vec;
                }
            }
        }
    }
}
