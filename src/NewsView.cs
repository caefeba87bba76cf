/*
 * Shows a news screen whose entries come from the shared Entity.ApiCommonDto.userNewsInfo,
 * filtered by the category picked with the tab buttons. Init either clears the badge count and
 * asks UserNewsApi for the data, or goes straight to InitLoadCallBack. InitLoadCallBack fills
 * _dataList with the entries of the current category and then shows either a paged headline banner
 * or an InfiniteScroll list. ShowDetailText and the banner arrows work from that list through the
 * shared _nowSelectHeadLineBannerIndex. The common back button is re-pointed at each step: from
 * the list it closes the view, and from a detail it rebuilds the list.
 */
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///ニュースの管理クラス
////汎用管理
/// </summary>
public class NewsView : SingletonMonoBehaviourFast<NewsView>
{
	/// <summary>
	/// Each value equals the news_type_id sent by the server, parsed as an int.
	/// SelectButtonObjectSet maps value N to _buttonSelectObjects[N - 1].
	/// </summary>
	public enum NEWS_TYPE_ID
	{
		HEAD_LINE_BANNER = 1,
		NEWS_AND_UPDATE = 2,
		SHOP_INFORMATION = 3,
		EVENT_CAMPAIGN = 4,
	}

	[SerializeField]
	private GameObject _selectObject = null;
	[SerializeField]
	private GameObject _panelObject= null;
	[SerializeField]
	private GameObject _panelContensObject = null;
	[SerializeField]
	private GameObject _panelTextContensObject = null;
	[SerializeField]
	private GameObject _panelItemBase = null;
	[SerializeField]
	private GameObject _bannerItemBase = null;

	[SerializeField]
	private GameObject _headerBannerTab = null;
	[SerializeField]
	private List<GameObject> _buttonSelectObjects = null;

	[SerializeField]
	private GameObject _BannerImage = null;
	[SerializeField]
	private GameObject _panelScrollViewObject = null;
	[SerializeField]
	private GameObject _textScrollViewObject = null;
	[SerializeField]
	private GameObject _textDetailPanelObject = null;
	[SerializeField]
	private GameObject _textDetailPanelBackgroundObject = null;
	[SerializeField]
	private Texture _textDetailPanelDefaultBackgroundTexture = null;

	[SerializeField]
	private GameObject _imageDetailBaseImageObject = null;
	[SerializeField]
	private GameObject _imageDetailScrollViewObject = null;
	[SerializeField]
	private GameObject _imageDetailPanelObject = null;
	[SerializeField]
	private GameObject _imageDetailPanelBackgroundObject = null;

	[SerializeField]
	private GameObject _dummyImageObject = null;

	[SerializeField]
	private GameObject _LinkButton = null;
	[SerializeField]
	private GameObject _LinkText = null;

	[SerializeField]
	private GameObject _bannerMoveLeftButton = null;
	[SerializeField]
	private GameObject _bannerMoveRightButton = null;

    [SerializeField]
    private GameObject _emptyListMessage = null;

    /// <summary>
    /// Filled in Start from the detail background's sizeDelta.
    /// </summary>
    private Vector2 _basePanelObjectSize;

	/// <summary>
	/// The category shown now, set by Init and used to filter _dataList and to pick the detail
	/// layout.
	/// </summary>
	private NEWS_TYPE_ID _nowPanelState;


	/// <summary>
	/// In banner mode this indexes _dataList, so it counts only headline items. ShowDetailText
	/// overwrites it with the tapped row's index, and TransitionButton reads it in both modes.
	/// </summary>
	private int _nowSelectHeadLineBannerIndex = 0;

	#region Data
	/// <summary>
	/// Holds only the entries of _nowPanelState, rebuilt by each InitLoadCallBack. Every index held
	/// in _nowSelectHeadLineBannerIndex refers to this list.
	/// </summary>
	public List<Entity.UserHomeDto.NewsInfo> _dataList = new List<Entity.UserHomeDto.NewsInfo>();
	#endregion

	///<summary>
	///ScrollViewオブジェクトの表示
	///</summary>
	private void ChangePanelScrollViewOrTextView(bool flag)
	{
		// The list view and the two detail views are exclusive: true shows the list, false hides
		// both detail views so the caller can turn one back on.
		_panelScrollViewObject.SetActive(flag);
		_textScrollViewObject.SetActive(!flag);
		_imageDetailScrollViewObject.SetActive(!flag);
	}

	///<summary>
	///ScrollViewオブジェクトの表示
	///</summary>
	private void ChangeBannerScrollViewOrTextView(bool flag)
	{
		// The banner image replaces both scroll views in headline mode.
		_BannerImage.SetActive(flag);
		_panelScrollViewObject.SetActive(!flag);
		_textScrollViewObject.SetActive(!flag);
	}

	///<summary>
	////更新開始
	///</summary>
	private void Start()
	{
		_basePanelObjectSize = _textDetailPanelBackgroundObject.GetComponent<RectTransform>().sizeDelta;
	}

	///<summary>
	////ニュース画面を開く際に必要な初期化処理
	///</summary>
	public void Init(NEWS_TYPE_ID id)
	{
		// Stored first because InitLoadCallBack filters by it, whether that runs now or later.
		_nowPanelState = id;
		_bannerMoveLeftButton.SetActive(false);
		_bannerMoveRightButton.SetActive(false);
        // No news has been fetched yet, so the badge count is zeroed and a request is sent. No
        // list is built on this path.
        if (Entity.ApiCommonDto.userNewsInfo == null)
        {
            Entity.ApiCommonDto.newsCount = 0;
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();
            //	マイページニュースのAPIを呼ぶ
            gameObject.GetComponent<UserNewsApi>().PostData();
        }
        else
        {
            InitLoadCallBack();
        }
    }

	///<summary>
	////ニュース画面を開く際に必要な初期化処理 (ロード完了後リスト表示
	///</summary>
	public void InitLoadCallBack()
	{
		_LinkButton.SetActive(false);

		ChangePanelScrollViewOrTextView(true);

		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(true);
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonAction(CloseNewsView);

        _emptyListMessage.SetActive(false);

        // The header tab image is picked only while its texture is empty. CloseNewsView clears it,
        // so each opening of the view can show a new random banner.
        if (_headerBannerTab.GetComponent<RawImage>().texture == null && Entity.ApiCommonDto.userNewsInfo.news_list != null && Entity.ApiCommonDto.userNewsInfo.news_list.Count > 0)
		{
			// The two passes find the first and last positions of headline items in news_list.
			// With types [2,1,3,1,1] the start is 1 and the end is 4.
			int bannerStartIndex = 0;
			int bannerEndIndex = 0;
			int indexCounter = 0;
			foreach (var info in Entity.ApiCommonDto.userNewsInfo.news_list)
			{
				// int.Parse throws a FormatException if news_type_id is not a number. This applies
				// to every parse in this class.
				if (int.Parse(info.news_type_id) == (int)NEWS_TYPE_ID.HEAD_LINE_BANNER)
				{
					bannerStartIndex = indexCounter;
					break;
				}
				indexCounter++;
			}
			indexCounter = 0;
			foreach (Entity.UserHomeDto.NewsInfo info in Entity.ApiCommonDto.userNewsInfo.news_list)
			{
				if (int.Parse(info.news_type_id) == (int)NEWS_TYPE_ID.HEAD_LINE_BANNER)
				{
					bannerEndIndex = indexCounter;
				}
				indexCounter++;
			}
			// The upper bound of the int overload of RandomRange is exclusive, so the +1 makes
			// bannerEndIndex reachable. Picks that land on a non-headline entry in between are
			// drawn again.
			int selectRandomIndex = UnityEngine.Random.RandomRange(bannerStartIndex, bannerEndIndex + 1);
			// When there is zero or one headline item, start equals end and the first pick stands.
			while (bannerStartIndex < bannerEndIndex && int.Parse(Entity.ApiCommonDto.userNewsInfo.news_list[selectRandomIndex].news_type_id) != (int)NEWS_TYPE_ID.HEAD_LINE_BANNER)
			{
				selectRandomIndex = UnityEngine.Random.RandomRange(bannerStartIndex, bannerEndIndex + 1);
			}
			indexCounter = 0;
			_nowSelectHeadLineBannerIndex = 0;
			// This turns the news_list position into a position among headline items only, which
			// matches how _dataList is filtered in headline mode. With [2,1,3,1,1] and a pick of
			// 3, one headline item (position 1) comes before it, so the index becomes 1.
			foreach (var info in Entity.ApiCommonDto.userNewsInfo.news_list)
			{
				if (int.Parse(info.news_type_id) != (int)NEWS_TYPE_ID.HEAD_LINE_BANNER)
				{
					indexCounter++;
					continue;
				}
				if (selectRandomIndex == indexCounter)
				{
					break;
				}
				else
				{
					_nowSelectHeadLineBannerIndex++;
				}
				indexCounter++;
			}
			UserHomeDto.NewsInfo newslInfo = Entity.ApiCommonDto.userNewsInfo.news_list[selectRandomIndex];
			//新規取得！
			string resource_url = Manager.HttpManager.CreateContentsPath(1, 1, newslInfo.image_id, ".png", newslInfo.image_id, "_tab");

            // The fourth argument is a callback that gets a success flag. Only on success is the
            // tab resized to the texture's pixel size, scaled by 2 and shown.
            new Manager.HttpTextureManager(this).UrlLoadTexture(resource_url, _headerBannerTab, true, (success) =>
			{
				if (success)
				{
                    _headerBannerTab.GetComponent<RectTransform>().sizeDelta = new Vector2(_headerBannerTab.GetComponent<RawImage>().texture.width, _headerBannerTab.GetComponent<RawImage>().texture.height);
                    _headerBannerTab.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);

                    _headerBannerTab.SetActive(true);
				}
			});

		}
		if (Entity.ApiCommonDto.userNewsInfo.news_list != null)
		{
			if (Entity.ApiCommonDto.userNewsInfo.news_list.Count > 0)
			{
				// This first SetMax uses the full count. The calls below replace it with the
				// filtered count, or 0.
				_panelContensObject.GetComponent<NewsOnUpdateItem>().SetMax(Entity.ApiCommonDto.userNewsInfo.news_list.Count);
				_dataList.Clear();
				foreach (var info in Entity.ApiCommonDto.userNewsInfo.news_list)
				{
					if (int.Parse(info.news_type_id) == (int)_nowPanelState)
					{
						_dataList.Add(info);
					}
				}
				// For an empty category, the list is set to zero items and the empty-list message
				// is shown.
				if (_dataList.Count > 0)
				{
					_panelContensObject.GetComponent<NewsOnUpdateItem>().SetMax(_dataList.Count);
				}
				else
				{
					_panelContensObject.GetComponent<NewsOnUpdateItem>().SetMax(0);
					_emptyListMessage.SetActive(true);
					_emptyListMessage.GetComponent<Text>().text = "お知らせはありません";
				}
			}
			else
			{
				// These two else branches cover an empty news_list and a null news_list, and
				// handle both like an empty category.
				_panelContensObject.GetComponent<NewsOnUpdateItem>().SetMax(0);
				_dataList.Clear();
				_emptyListMessage.SetActive(true);
				_emptyListMessage.GetComponent<Text>().text = "お知らせはありません";
			}
		}
		else
		{
			_panelContensObject.GetComponent<NewsOnUpdateItem>().SetMax(0);
			_dataList.Clear();
			_emptyListMessage.SetActive(true);
			_emptyListMessage.GetComponent<Text>().text = "お知らせはありません";
		}
		if (_nowPanelState == NEWS_TYPE_ID.HEAD_LINE_BANNER)
		{
			ChangeBannerScrollViewOrTextView(true);
			// The banner starts fully transparent with no texture until ChangeBannerListPosition
			// loads the selected image.
			_BannerImage.GetComponent<RawImage>().texture = null;
			_BannerImage.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			_BannerImage.SetActive(true);
			_emptyListMessage.SetActive(_dataList.Count == 0);
			if (0 < _dataList.Count)
			{
				// The random index came from the header tab pick. If it is out of range for
				// _dataList, it falls back to the first item so ChangeBannerListPosition never
				// reads past the end.
				if (_dataList.Count <= _nowSelectHeadLineBannerIndex)
				{
					_nowSelectHeadLineBannerIndex = 0;
				}
				ChangeBannerListPosition();
			}
		}
		else
		{
			ChangeBannerScrollViewOrTextView(false);
			ChangePanelScrollViewOrTextView(true);
			// The row prototype is set again before Reset so that the scroll rebuilds its rows
			// from _panelItemBase for the new _dataList.
			_panelContensObject.GetComponent<InfiniteScroll>().SetItemPrototypeObject(_panelItemBase.GetComponent<RectTransform>());
			_panelContensObject.GetComponent<InfiniteScroll>().Reset();
		}
		SelectButtonObjectSet(_nowPanelState);
	}
	///<summary>
	////ニュースボタンが押された際にパネルを執る
	///</summary>
	public void SelectButtonObjectSet(NEWS_TYPE_ID id)
	{
		// The loop runs once per enum member (four times), so _buttonSelectObjects needs at least
		// that many entries. Null entries are skipped. Only the marker whose position plus one
		// equals id is turned on.
		for (int cnt = 0; cnt < System.Enum.GetNames(typeof(NEWS_TYPE_ID)).Length; cnt++)
		{
			if (_buttonSelectObjects[cnt] != null)
			{
				if ((int)id == cnt + 1)
				{
					_buttonSelectObjects[cnt].SetActive(true);
				}
				else
				{
					_buttonSelectObjects[cnt].SetActive(false);
				}
			}
		}
	}

	///<summary>
	////詳細テキスト表示
	///</summary>
	public void ShowDetailText(Entity.UserHomeDto.NewsInfo info, int index)
	{
		// Stored so that TransitionButton and the link label refer to the entry being shown.
		_nowSelectHeadLineBannerIndex = index;
		// Both detail views stay hidden until the background texture arrives. The load callback
		// then shows one of them.
		ChangePanelScrollViewOrTextView(false);
		_textScrollViewObject.SetActive(false);
		_imageDetailScrollViewObject.SetActive(false);
		// A nonzero banner_type_id means the entry has a link. The label text comes from
		// CommonLink.
		if (info.banner_type_id != 0)
		{
			_LinkText.GetComponent<Text>().text = SingletonMonoBehaviourFast<CommonLink>.Instance.LinkText(_dataList[_nowSelectHeadLineBannerIndex].banner_type_id);
			_LinkButton.SetActive(true);
		}
		else
		{
			_LinkButton.SetActive(false);
			_LinkText.GetComponent<Text>().text = string.Empty;
		}

		//詳細テキストの引っ張り出し！
		string resource_url = Manager.HttpManager.CreateContentsPath(1, 1, info.image_id, ".png", info.image_id, "_bg");

        // The texture is loaded into the hidden _dummyImageObject, and the callback copies it to
        // whichever detail panel the layout needs.
        new Manager.HttpTextureManager(this).UrlLoadTexture(resource_url, _dummyImageObject, false, (success) =>
		{

			if (success)
			{
				//ここでイメージサイズが画面からはみ出した時の対処を行う
				switch (_nowPanelState)
				{
					// News and shop entries always use the text detail view, scrolled back to the
					// top.
					case NEWS_TYPE_ID.NEWS_AND_UPDATE:
					case NEWS_TYPE_ID.SHOP_INFORMATION:
						_textScrollViewObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
						// The body is the display date, then the title in a larger rich-text size,
						// then the detail text.
						_textDetailPanelObject.GetComponent<Text>().text = info.display_date + "\n<size=70>" + info.title + "</size>\n\n" + info.detail_text;
						_textDetailPanelBackgroundObject.GetComponent<RawImage>().texture = _dummyImageObject.GetComponent<RawImage>().texture;
						_textDetailPanelBackgroundObject.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
						_textScrollViewObject.SetActive(true);
						_imageDetailScrollViewObject.SetActive(false);
						break;
					case NEWS_TYPE_ID.EVENT_CAMPAIGN:
						// Event entries wider than the panel use the image detail view, scaled to
						// the panel width. A panel 600 wide and a texture 1200×2000 give a rate of
						// 0.5 and a size of 600×1000.
						Vector2 panelSize = _imageDetailPanelBackgroundObject.GetComponent<RectTransform>().sizeDelta;
						Vector2 textureSize = new Vector2(_dummyImageObject.GetComponent<RawImage>().texture.width, _dummyImageObject.GetComponent<RawImage>().texture.height);
						if (panelSize.x < textureSize.x)
						{
							_imageDetailPanelObject.GetComponent<Text>().text = info.display_date + "\n<size=70>" + info.title + "</size>\n\n" + info.detail_text;
							_imageDetailPanelBackgroundObject.GetComponent<RawImage>().texture = _dummyImageObject.GetComponent<RawImage>().texture;
							float rate = panelSize.x / textureSize.x;
							textureSize = new Vector2(panelSize.x, textureSize.y * rate);
							_imageDetailBaseImageObject.GetComponent<RectTransform>().sizeDelta = textureSize;
							_imageDetailPanelBackgroundObject.GetComponent<RectTransform>().sizeDelta = textureSize;
							Vector3 getSize = _imageDetailBaseImageObject.GetComponent<RectTransform>().sizeDelta;
							// The text panel keeps its own width but takes the scaled image
							// height.
							getSize.x = _imageDetailPanelObject.GetComponent<RectTransform>().sizeDelta.x;
							_imageDetailPanelObject.GetComponent<RectTransform>().sizeDelta = getSize;
							_textScrollViewObject.SetActive(false);
							_imageDetailScrollViewObject.SetActive(true);
						}
						else
						{
							_textDetailPanelObject.GetComponent<Text>().text = info.display_date + "\n<size=70>" + info.title + "</size>\n\n" + info.detail_text;
							_textDetailPanelBackgroundObject.GetComponent<RawImage>().texture = _dummyImageObject.GetComponent<RawImage>().texture;
							_textDetailPanelBackgroundObject.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
							_textScrollViewObject.SetActive(true);
							_imageDetailScrollViewObject.SetActive(false);
						}
						break;
				}
			}
			else
			{
				// When the load fails, only the background texture is set to the default. No
				// detail view is turned on.
				_textDetailPanelBackgroundObject.GetComponent<RawImage>().texture = _textDetailPanelDefaultBackgroundTexture;
			}
		});
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(true);
		// From a detail, the back button returns to the list instead of closing the view.
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonAction(ListBackButton);
	}

	public void TransitionButton()
	{
		// Does nothing when the stored index is out of range for _dataList.
		if (_dataList.Count <= _nowSelectHeadLineBannerIndex)
		{
			return;
		}
		SingletonMonoBehaviourFast<CommonLink>.Instance.LinkButton(_dataList[_nowSelectHeadLineBannerIndex].banner_type_id, _dataList[_nowSelectHeadLineBannerIndex].load_url);
	}

	public void OnHeadLineBannerLeftButton()
	{
		// The arrows do nothing unless there are at least two banners. ClickManager can also block
		// the click.
		if (1 < _dataList.Count)
		{
			if (!ClickManager.Instance.isClickEvent())
			{
				return;
			}
			CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
			// The index wraps at the ends: with three banners, going left from 0 gives 2.
			if (_nowSelectHeadLineBannerIndex == 0)
			{
				_nowSelectHeadLineBannerIndex = _dataList.Count - 1;
			}
			else
			{
				_nowSelectHeadLineBannerIndex--;
			}
			ChangeBannerListPosition();
		}
	}

	public void OnHeadLineBannerRightButton()
	{
		if (1 < _dataList.Count)
		{
			if (!ClickManager.Instance.isClickEvent())
			{
				return;
			}
			CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
			// Going right from the last banner wraps back to 0.
			if (_nowSelectHeadLineBannerIndex == _dataList.Count - 1)
			{
				_nowSelectHeadLineBannerIndex = 0;
			}
			else
			{
				_nowSelectHeadLineBannerIndex++;
			}
			ChangeBannerListPosition();
		}
	}

	/// <summary>
	/// Requires _nowSelectHeadLineBannerIndex to be a valid index into a non-empty _dataList. Both
	/// callers make sure of this.
	/// </summary>
	private void ChangeBannerListPosition()
	{
		// The arrows are shown only when there is more than one banner to page through.
		if (1 < _dataList.Count)
		{
			_bannerMoveLeftButton.SetActive(true);
			_bannerMoveRightButton.SetActive(true);
		}
		else
		{
			_bannerMoveLeftButton.SetActive(false);
			_bannerMoveRightButton.SetActive(false);
		}

		if (SingletonMonoBehaviourFast<CommonLink>.Instance != null && _dataList[_nowSelectHeadLineBannerIndex].banner_type_id != 0)
		{
			_LinkText.GetComponent<Text>().text = SingletonMonoBehaviourFast<CommonLink>.Instance.LinkText(_dataList[_nowSelectHeadLineBannerIndex].banner_type_id);
			_LinkButton.SetActive(true);
		}
		else
		{
			_LinkButton.SetActive(false);
			_LinkText.GetComponent<Text>().text = string.Empty;
		}

		//ヘッドライン画像の引っ張り出し！
		string resource_url = Manager.HttpManager.CreateContentsPath(1, 1, _dataList[_nowSelectHeadLineBannerIndex].image_id, ".png", _dataList[_nowSelectHeadLineBannerIndex].image_id, "_lp");
		// No callback is passed, so the result of the load is not checked here.
		new Manager.HttpTextureManager(this).UrlLoadTexture(resource_url, _BannerImage, true, null);
	}

	/// <summary>
	/// The tab texture is cleared so that the next InitLoadCallBack picks a header banner again.
	/// </summary>
	private void CloseNewsView()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		gameObject.SetActive(false);
		_headerBannerTab.GetComponent<RawImage>().texture = null;
		_headerBannerTab.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		SingletonMonoBehaviourFast<CommonMenuView>.Instance.SetBackButtonActive(false);
	}

	/// <summary>
	/// Rebuilds the list from the current category. InitLoadCallBack then points the back button at
	/// CloseNewsView again.
	/// </summary>
	private void ListBackButton()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		InitLoadCallBack();
	}

	/// <summary>
	/// Each tab button plays the same cue and reopens the view through Init with its category.
	/// </summary>
	public void OnHeadLineBannerButton()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		Init(NEWS_TYPE_ID.HEAD_LINE_BANNER);
	}

	public void OnNoticeAndUpdateButton()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		Init(NEWS_TYPE_ID.NEWS_AND_UPDATE);
	}
	public void OnShopInformationButton()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		Init(NEWS_TYPE_ID.SHOP_INFORMATION);
	}

	public void OnEventCanpaignButton()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		Init(NEWS_TYPE_ID.EVENT_CAMPAIGN);
	}
}
