/*
 * Builds the list of gacha group banners. Init destroys earlier banners, starts a coroutine that
 * creates one banner per entry in ApiCommonDto.userGachaListInfo.gacha_group_list and loads its
 * image, then loads a character image. Choosing a group calls ToGachaView, which hides this list,
 * records the group id and initialises GachaDetailView with that group.
 */
using Entity;
using Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GachaListView : SingletonMonoBehaviourFast <GachaListView> {

	[SerializeField]
	private GameObject _GachaBannerObject; // ガチャバナーオブジェクト.
	[SerializeField]
	private GameObject _GachaBannerContens; // ガチャバナー格納先オブジェクト.
	[SerializeField]
	private GameObject _GachaScrollbar;	// スクロールバーオブジェクト.
	[SerializeField]
	private GameObject _GachaScrollRect;	// スクロールレクトオブジェクト.
	[SerializeField]
	private GameObject _GachaView;	// ガチャ詳細オブジェクト.
	[SerializeField]
	private GameObject _UnitImage;	// ガチャ一覧にて表示するオブテナキャラ画像

	private List<GameObject> bannerObjectList = new List<GameObject>();

	public void Init()
	{
		ResetList();

		StartCoroutine(loadBannerImage());

		loadCharacterImage() ;
	}

	// ガチャ詳細画面に遷移.
	public void ToGachaView(UserGachaDto.GachaGroupInfo gachaGroupInfo)
	{
		// ガチャ詳細シーンに遷移.
		_GachaView.SetActive(true);
		// The group id is stored in ApiCommonDto before GachaDetailView.Init runs.
		gameObject.SetActive(false);

		ApiCommonDto._gachaGroupId = gachaGroupInfo.gacha_group_id;
		SingletonMonoBehaviourFast<GachaDetailView>.Instance.Init(gachaGroupInfo);
	}

	/// <summary>
	/// ガチャリストを初期化.
	/// </summary>
	public void ResetList()
	{
		foreach(GameObject target in bannerObjectList)
		{
			Destroy(target);
		}
		bannerObjectList.Clear();
	}

	// ガチャバナー画像読み込み.
	private IEnumerator loadBannerImage()
	{
		// Each callback increments the counter whatever the result, so failed images still let the
		// wait finish; an empty group list finishes at once.
		int bannerCount = 0;

		foreach (UserGachaDto.GachaGroupInfo gachaGroupInfo in ApiCommonDto.userGachaListInfo.gacha_group_list)
		{
			GameObject crtBnr = Instantiate(_GachaBannerObject);
			GachaListBanner gachaListBanner = crtBnr.GetComponent<GachaListBanner>();
			crtBnr.SetActive(true);
			crtBnr.transform.SetParent(_GachaBannerContens.transform, false);

			bannerObjectList.Add(crtBnr);

			gachaListBanner.Init(gachaGroupInfo);
			SetImage(gachaListBanner._BannerImage, gachaGroupInfo , (bool isSuccess) => { bannerCount++; });
		}

		yield return new WaitUntil(() => bannerCount >= bannerObjectList.Count);

		foreach (GameObject crtObject in bannerObjectList)
		{
			crtObject.SetActive(true);
		}
	}

	private void SetImage(GameObject attachObject , UserGachaDto.GachaGroupInfo gachaGroupInfo, UnityAction<bool> callback)
	{
		// The path is built from the group's image_id and gacha_group_id with the "_s" argument.
		string contentsPath = HttpManager.CreateContentsPath(1,
			3,
			"gacha_banner_" + gachaGroupInfo.image_id,
			".png",
			gachaGroupInfo.gacha_group_id,
			"_s");

		// A new HttpTextureManager is created for each image and given this component.
		var _http = new HttpTextureManager(this);
		_http.UrlLoadTexture(contentsPath, attachObject , true , callback);
	}

	// ガチャ一覧のキャラクター画像読み込み
	private void loadCharacterImage()
	{
		string contentsPath = HttpManager.CreateContentsPath(0,
			6,
			"9999999_1_1",".png" ,
			"common" ,
			"_m");

		var _http = new HttpTextureManager(this);

		// No callback is passed, so nothing waits for the character image to finish loading.
		_http.LoadTexture(
			0,
			contentsPath,
			_UnitImage,
			true,
			null);
	}
}
