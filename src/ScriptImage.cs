/*
 * Builds a RawImage story object from ImageData: it names it, parents it under the script control
 * transform, positions it and sets its draw order. It then loads its texture. Until loading
 * succeeds, the image is transparent and has zero size. The texture loader's callback then makes
 * it white, unless a colour change was queued, and sizes it to the texture times _data._size.
 * ChangeImage reuses the stored _data, so only the file fields change and the image is loaded
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;


/// <summary>
/// 画像描画の責任者
/// </summary>
public class ScriptImage : ScriptBaseControl
{
    /// _nullImage時のデフォルト横幅
    public static int NULL_IMAGE_DEFAULT_WIDTH = 1920;

    /// _nullImage時のデフォルト縦幅
    public static int NULL_IMAGE_DEFAULT_HEIGHT = 1080;

    /// <summary>
    /// Kept so that ChangeImage and the load callback can read the size and the file fields.
    /// </summary>
    private ImageData _data;
    /// <summary>
    /// コンポーネントのアドオン
    /// </summary>
    public void Init(ImageData data)
    {
        gameObject.name = data._objectName;

        gameObject.AddComponent<RawImage>();
        // The alpha starts at 0 so nothing shows before the texture arrives.
        gameObject.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        gameObject.transform.SetParent(StoryViewManager.Instance._scriptContolTransform);

        gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        gameObject.transform.SetSiblingIndex(data._depth);//描画順をデータのDepthで決める

        gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(data._x, data._y, 0.0f);

        // The size stays zero until the load result or the empty-file branch sets it.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, 0.0f);

        gameObject.GetComponent<RawImage>().raycastTarget = false;

        _data = data;

        // SetToScriptGameObjectList is called before loading, so the object exists under its name
        // before its texture is ready.
        SetToScriptGameObjectList();

        InitImage();
    }

    /// <summary>
    /// With no file name the image is a plain white rectangle of the default size times _size. For
    /// example, a _size of 0.5 gives 960 by 540. Otherwise the texture is requested asynchronously.
    /// </summary>
    public void InitImage()
    {
        if (string.IsNullOrEmpty(_data._fileName))
        {
            gameObject.GetComponent<RawImage>().texture = null;
            gameObject.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(NULL_IMAGE_DEFAULT_WIDTH * _data._size, NULL_IMAGE_DEFAULT_HEIGHT * _data._size);
        }
        else
        {
            // int.Parse throws if _fileTypeID is not a whole number.
            string url = HttpManager.CreateContentsPath(0, int.Parse(_data._fileTypeID), _data._fileName, ".png", _data._subFolder, _data._fileOption);
            HttpTextureManager http_texture_manager = new HttpTextureManager(this);
            http_texture_manager.LoadTexture(0, url, gameObject, false, LoadFinishCallback);
        }
    }

    private void LoadFinishCallback(bool load_success)
    {
        if (load_success)
        {
            //色変更リストがなければ 初期色セット
            if (_changeColorList.Count <= 0)
            {
                GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RawImage>().texture.width * _data._size, GetComponent<RawImage>().texture.height * _data._size);
        }
        else
        {
            // On failure the image keeps its earlier colour and size.
            Debug.LogError("画像の読み込みに失敗");
        }
    }

    public void ChangeImage(ImageChangeData data)
    {
        // Only the file fields are replaced. Position, depth and size stay as set in Init.
        _data._fileName = data._filename;
        _data._fileTypeID = data._filetypeID;
        _data._subFolder = data._subFolder;
        _data._fileOption = data._fileOption;
        InitImage();
    }
}
