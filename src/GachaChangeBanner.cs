/*
 * Shows one banner image at a time from a list of banner objects and lets the left and right
 * arrows step through them with wrap-around. Init must run after the list is filled: it resets the
 * shared index to the first banner and shows the arrows only when there is at least one image.
 * ToNext and ToPrev hide the banner at the current index, move the index and show the banner at
 * the new one. ResetBanner destroys the banner objects and hides the arrows, and SetImage loads a
 * banner texture from a content URL into a given object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine.Events;
using System.Linq;

/// <summary>
/// ガチャバナー切り替え
/// </summary>
public class GachaChangeBanner : MonoBehaviour
{
    #region フィールド
    /// <summary>
    /// 左矢印ボタン
    /// </summary>
    [SerializeField]
    private GameObject _LeftArrow;

    /// <summary>
    /// 右矢印ボタン
    /// </summary>
    [SerializeField]
    private GameObject _RightArrow;

    /// <summary>
    /// ガチャ画像
    /// </summary>
    [SerializeField]
    private GameObject _GachaImage;

    /// <summary>
    /// 切り替えバナー画像リスト
    /// </summary>
    public List<GameObject> _GachaChangeImageList;

    /// <summary>
    /// 切り替えバナーインデックス
    /// </summary>
    private int bannerIndex;
    #endregion

    #region メソッド
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        bannerIndex = 0;
        ActiveArrowButton(false);

        // With an empty list the arrows stay hidden; ToNext and ToPrev index the list without
        // checking its size, so they need at least one entry.
        if (0 < _GachaChangeImageList.Count)
        {
            // 最初の画像のみ表示
            _GachaChangeImageList[bannerIndex].SetActive(true);

            // 画像があればボタンを表示
            ActiveArrowButton(true);
        }
        else
        {
            // ボタンを非表示
            ActiveArrowButton(false);
        }
    }

    /// <summary>
    /// 次へ
    /// </summary>
    public void ToNext()
    {
        // タップ時SE再生
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(Manager.CriSoundManager.CriAtomType.BonusSE,
                                   "CS-SE-System",
                                   102);

        // 現在の画像を非表示にする
        _GachaChangeImageList[bannerIndex].SetActive(false);

        bannerIndex++;
        // Wraps past the last banner: with 3 banners, index 2 becomes 3, which is greater than 2,
        // so it returns to 0.
        if (bannerIndex > _GachaChangeImageList.Count - 1)
        {
            bannerIndex = 0;
        }

        // 次の画像を表示する
        _GachaChangeImageList[bannerIndex].SetActive(true);
    }

    /// <summary>
    /// 前へ
    /// </summary>
    public void ToPrev()
    {
        // タップ時SE再生
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(Manager.CriSoundManager.CriAtomType.BonusSE,
                                   "CS-SE-System",
                                   102);

        // 現在の画像を非表示にする
        _GachaChangeImageList[bannerIndex].SetActive(false);

        bannerIndex--;
        // Wraps before the first banner: with 3 banners, index 0 becomes -1 and is then set to
        // Count - 1, which is 2.
        if (bannerIndex < 0)
        {
            bannerIndex = _GachaChangeImageList.Count - 1;
        }

        // 次の画像を表示する
        _GachaChangeImageList[bannerIndex].SetActive(true);
    }

    /// <summary>
    /// バナーイメージ画像を設定
    /// </summary>
    public void SetImage(string imageId, GameObject attachObject, UnityEngine.Events.UnityAction<bool> callback)
    {
        // Without a gacha group id no URL is built, nothing is loaded and the callback is never
        // called.
        if (string.IsNullOrEmpty(ApiCommonDto._gachaGroupId)) return;

        string url = HttpManager.CreateContentsPath(
                          1,
                          3,
                          imageId,
                          ".png",
                          ApiCommonDto._gachaGroupId,
                          string.Empty
                          );
        // The texture goes onto attachObject, and the outcome is reported through callback as a
        // bool.
        new HttpTextureManager(this).UrlLoadTexture(url, attachObject, true, callback);
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void ResetBanner()
    {
        foreach (var item in _GachaChangeImageList)
        {
            Destroy(item);
        }
        // The list is replaced rather than cleared, and bannerIndex is left as it is; Init sets it
        // back to 0 before the next use.
        _GachaChangeImageList = new List<GameObject>();

        // 非表示
        ActiveArrowButton(false);
    }

    /// <summary>
    /// ボタンのActive切り替え
    /// </summary>
    private void ActiveArrowButton(bool active)
    {
        _LeftArrow.SetActive(active);
        _RightArrow.SetActive(active);
    }

    #endregion
}
