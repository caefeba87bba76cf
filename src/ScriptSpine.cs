/*
 * Creates a Spine story object. Init names it, places it under the script control transform with
 * the given depth and position, and instantiates the skeleton prefab as a scaled child. SpineLoad
 * then loads an asset bundle, gets the SkeletonDataAsset from it, sets the starting animation to
 * loop, and activates the child. ScriptChangeColor, ScriptGroupChangeColor and
 * ScriptSpineAnimationChange later work on this object's SkeletonGraphic child.
 */
using Manager;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// Spine操作する人
/// </summary>
public class ScriptSpine : ScriptBaseControl
{
    /// <summary>
    /// Stored in Init and read by SpineLoad, so it must be set before SpineLoad runs.
    /// </summary>
    private SpineData _data;
    /// <summary>
    /// The instantiated prefab that holds the SkeletonGraphic. SpineLoad assumes it already exists.
    /// </summary>
    private GameObject _ControlObject = null;
    public void Init(SpineData data)
    {
        this.gameObject.name = data._objectName;

        gameObject.transform.SetParent(StoryViewManager.Instance._scriptContolTransform);

        gameObject.transform.localScale = new Vector3(1.0f,1.0f , 1.0f);

        gameObject.transform.SetSiblingIndex(data._depth);


        // A RectTransform is added only if missing, so that anchoredPosition3D can be set.
        if (this.gameObject.GetComponent<RectTransform>() == null)
        {
            this.gameObject.AddComponent<RectTransform>();
        }

        this.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((float)data._x, (float)data._y, 0.0f  );

        // Spine用プレハブ読み込みから
        _ControlObject = Instantiate(Resources.Load("Prefab/Story/SpineSkeletonGraphicPrefab")) as GameObject;
        // 親を自身に指定
        _ControlObject.transform.SetParent(transform, false);
        // 拡大縮小
        _ControlObject.transform.localScale = new Vector3(data._size, data._size, 1.0f);

        // The child sits at the parent's origin, so the parent's anchored position places the
        // whole skeleton.
        _ControlObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        _data = data;//情報渡しておく

        SetToScriptGameObjectList();

        SpineLoad();
    }

    /// <summary>
    /// Image読み込み最初から
    /// </summary>
    public void SpineLoad( )
    {
        string subFolderID = _data._subfolderID;
        string imageID = _data._imageID;
        string path = HttpManager.CreateContentsPath(0, int.Parse(_data._fileTypeID), imageID, ".aba" , subFolderID , "_main" );
        // アセットバンドルロード
        AssetBundle bundle = Resources.LoadAssetBundle(path);
        if (bundle == null)
        {
            Debug.LogError("AssetBundle not found.");
            return;
        }

        // The asset name inside the bundle is the image ID followed by "_main_SkeletonData".
        SkeletonDataAsset loadAsset = bundle.LoadAsset<SkeletonDataAsset>(imageID + "_main_SkeletonData");

        SkeletonGraphic skeletonGraphic = _ControlObject.GetComponent<SkeletonGraphic>();

        skeletonGraphic.skeletonDataAsset = loadAsset;
        skeletonGraphic.startingLoop = true; // ループ再生
        // The data asset and starting animation are set before SetActive, so they are in place
        // when the object is activated.
        skeletonGraphic.startingAnimation = _data._animationName;

        _ControlObject.SetActive(true);
    }

}
