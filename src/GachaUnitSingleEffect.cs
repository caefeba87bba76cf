/*
 * Plays the reveal for one pulled item as a chain of coroutines. Init stores the item, resets
 * every panel, picks the background and starts CardShowSingle. CardShowSingle shows the card and,
 * after two seconds or on a skip tap, starts UnitShowFirst. An item with a unit image and new_flag
 * "1" goes through UnitShowSecond, FinishBlur and UnitStory, where taps page through the comment;
 * any other item ends at once. EndEffect removes the unit's cue sheet and deactivates this object.
 * InitPresentGet turns a gift into the same item shape and fills the set-item fields that the card
 * display reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using UniRx;
using System.Collections;
using System.Collections.Generic;
using Entity;

public class GachaUnitSingleEffect : MonoBehaviour
{

	[Header("背景")]
    // SS背景
    [SerializeField] private GameObject _BgSSR;
	// S背景
	[SerializeField] private GameObject _BgSR;

	[Header("カード表示")]
	// カード表示
	[SerializeField] private GameObject _CardView;
	// カード中央
	[SerializeField] private GameObject _CenterCardImage;
	// カード中央のユニットランク表示
	[SerializeField] private GameObject _CenterCardWeaponRank;
	// カード中央の武器名表示
	[SerializeField] private GameObject _CenterCardWeaponName;
	// スキップ用エリア
	[SerializeField] private GameObject _SkipArea;

	[Header("ユニット演出、１回目")]
	// ユニットViewオブジェクト
	[SerializeField] private GameObject _UnitFirstView;
	// 白背景
	[SerializeField] private GameObject _UnitFirstWhiteBg;
	// 白背景
	[SerializeField] private GameObject _UnitFirstWhiteBg2;
	// 「UNIT GET」
	[SerializeField] private GameObject _UnitFirstText;
    // ユニット画像
	[SerializeField] private GameObject _UnitFirstImage;

	[Header("ユニット演出、２回目")]
	// ユニットViewオブジェクト
	[SerializeField] private GameObject _UnitSecondView;
	// 白背景
	[SerializeField] private GameObject _UnitSecondWhiteBg;
	// ユニット画像
	[SerializeField] private GameObject _UnitSecondImage;
	// ユニット名
	[SerializeField] private GameObject _UnitSecondButtonUnitName;

	[Header("ブラー表示")]
	// ブラーGameObject
	[SerializeField] private GameObject _UnitBlurGameObject;

	[Header("ユニットストーリー")]
	// ユニットViewオブジェクト
	[SerializeField] private GameObject _UnitStoryView;
	// ユニットのストーリー
	[SerializeField] private GameObject _UnitStoryComment;
	// ユニットストーリーのユニット名
	[SerializeField] private GameObject _UnitStoryName;
	// ユニットストーリーのユニット画像
	[SerializeField] private GameObject _UnitStoryImage;
	// 次の文章を表示するためのタップ促進アイコン
    [SerializeField] private GameObject _UnitStoryNextTapIcon;
    // 次の文章を表示するためのタップ促進エリア
    [SerializeField] private GameObject _UnitStoryTapArea;

	// ごほうびプレゼントの名前メモ
	private string setItemUnitName;
	/// <summary>
	/// Filled only by InitPresentGet from a type 13 gift's list; read by CardShowSingle and
	/// LoadCardImage.
	/// </summary>
	private string setItemWeaponName;
	private string setItemUnitImageId;
	private string setItemWeaponImageId;

	private UserGachaDto.GachaExecInfo _GachaExecInfo;
	/// <summary>
	/// Counts UnitShowFirst starts since the last Reset; only the first start runs, so a skip tap
	/// and the timed call cannot both play the unit sequence.
	/// </summary>
	private int _UnitEffectCount;

	// ユニット演出、2回目のキャラクター説明文
	private int _CommentCount;
	/// <summary>
	/// Pages of the current comment; both the list and _CommentCount are cleared in Reset, so
	/// repeated Init calls do not append to old pages.
	/// </summary>
	private List<string> _CommentList = new List<string>();

	public void InitPresentGet( UserGiftDto.GiftInfo info )
	{
		// The gift's single image id goes into the unit, weapon and item image slots, and new_flag
		// is forced to "1", so whether the unit sequence plays depends only on whether the unit
		// image id is empty.
		UserGachaDto.GachaExecInfo gachaExecInfo = new UserGachaDto.GachaExecInfo();
		gachaExecInfo.rarity = info.rarity;
		gachaExecInfo.unit_image_id = info.image_id;
		gachaExecInfo.unit_name = info.receive_name;
		gachaExecInfo.weapon_image_id = info.image_id;
		gachaExecInfo.item_image_id = info.image_id;
		gachaExecInfo.name = info.receive_name;
		gachaExecInfo.new_flag = "1";
		gachaExecInfo.attribute_id = info.attribute_id;
		gachaExecInfo.file_type_id = info.file_type_id.ToString();
		gachaExecInfo.comment = info.comment;

		// セット品の場合はハードコードで情報を変えておく
		if (info.file_type_id == 13)
		{
			// Type 10 entries replace the unit name and image; type 30 entries supply the weapon
			// name and image shown on the card. If several entries match, the last one wins.
			foreach (var itemInfo in info.gift_list)
			{
				if (itemInfo.file_type_id == 10)
				{
					setItemUnitName = itemInfo.item_name;
					setItemUnitImageId = itemInfo.image_id;
					gachaExecInfo.unit_name = itemInfo.item_name;
					gachaExecInfo.unit_image_id = itemInfo.image_id;
				}
				else if (itemInfo.file_type_id == 30)
				{
					setItemWeaponName = itemInfo.item_name;
					setItemWeaponImageId = itemInfo.image_id;
				}
			}
		}

		// 必須のサウンドのセットIDを入れておく
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.RegisterCueSheet("CS-SE-Unit" + gachaExecInfo.unit_image_id);

		// The cue sheet registered just above has the same name that UnitStory plays from and that
		// EndEffect removes; a caller that uses Init directly registers nothing.
		Init(gachaExecInfo);
	}

	public void Init(UserGachaDto.GachaExecInfo gachaExecInfo)
	{
        _GachaExecInfo = gachaExecInfo;

		// Reset must run before ChangeBg, because ChangeBg only turns one background on and relies
		// on both having been turned off.
		Reset();

		ChangeBg();

        StartCoroutine(CardShowSingle());
	}

	/// <summary>
	/// クリックでスキップ
	/// </summary>
	public void OnClickSkip()
	{
		// The timed start from CardShowSingle still fires later, but the _UnitEffectCount guard
		// makes it exit at once.
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // ユニットのすっころがしエフェクトへ
		StartCoroutine(UnitShowFirst());
	}

    /// <summary>
    /// テキストタップ時
    /// </summary>
    public void OnClickComment()
    {
		// Example with three pages: taps move the index from 0 to 1 (icon on) and then to 2 (icon
		// off, last page); the next tap hides the tap area and ends the effect.
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		// 最後の文章かどうか
		if (_CommentList.Count - 1 > _CommentCount)
		{
			// I度タップするたびに次の文章を表示していく
			_CommentCount++;
			_UnitStoryComment.GetComponent<Text>().text = _CommentList[_CommentCount];
			if (_CommentList.Count - 1 > _CommentCount)
			{
				_UnitStoryNextTapIcon.SetActive(true);
			}
			else
			{
				_UnitStoryNextTapIcon.SetActive(false);
			}
		}
		else
		{
			_UnitStoryTapArea.SetActive(false);
			// ユニット登場演出終了
			EndEffect();
		}
    }

	/// <summary>
	/// 背景チェンジ
	/// </summary>
	private void ChangeBg()
	{
		// rarity must be an integer string or int.Parse throws; 4 and 3 each turn on one
		// background, and other values leave both off as Reset set them.
		switch (int.Parse(_GachaExecInfo.rarity))
		{
			case 4:
				_BgSSR.SetActive(true);
				break;
            case 3:
				_BgSR.SetActive(true);
				break;
			// S以下は背景黒
			default:
				break;
		}
	}

	/// <summary>
	/// カード表示
	/// </summary>
	private IEnumerator CardShowSingle()
	{
        _CardView.SetActive(true);

        // 2回目とストーリー部分にも画像読み込んでいく
		if ((int.Parse(_GachaExecInfo.file_type_id) == 13))
		{
			// Unit images are loaded ahead of time for type 13 items and for new units with an
			// image id, so they are ready when the unit sequence shows them.
			LoadUnitImage(_GachaExecInfo.unit_image_id, _UnitFirstImage);
			LoadUnitImage(_GachaExecInfo.unit_image_id, _UnitSecondImage);
		}
		else if (!string.IsNullOrEmpty(_GachaExecInfo.unit_image_id) && _GachaExecInfo.new_flag == "1")
		{
			LoadUnitImage(_GachaExecInfo.unit_image_id, _UnitFirstImage);
			LoadUnitImage(_GachaExecInfo.unit_image_id, _UnitSecondImage);
		}

		string rarityString = string.Empty;
		// Maps rarities 4 down to 1 onto GachaRarityType names; any other value leaves the rank
		// text empty.
		switch (int.Parse(_GachaExecInfo.rarity))
		{
			case 4:
				rarityString = GachaRarityType.SSR.ToString();
				break;
			case 3:
				rarityString = GachaRarityType.SR.ToString();
				break;
            case 2:
				rarityString = GachaRarityType.R.ToString();
				break;
            case 1:
				rarityString = GachaRarityType.N.ToString();
				break;
			default:
				break;
		}
		_CenterCardWeaponRank.GetComponent<Text>().text = rarityString;

		if (int.Parse(_GachaExecInfo.file_type_id) == 13)
		{
			// セット品の場合武具名だけにしておく
			_CenterCardWeaponName.GetComponent<Text>().text = setItemWeaponName;
		}
		else
		{
			_CenterCardWeaponName.GetComponent<Text>().text = _GachaExecInfo.name;
		}

		// カードの姿
		_CenterCardImage.SetActive(true);
        LoadCardImage();

		// スキップを有効にする
        _SkipArea.SetActive(true);
        // ユニットの登場演出へ移っていく
		yield return new WaitForSeconds(2);

		// Runs two seconds after the card appears; if a skip tap has already started
		// UnitShowFirst, this second start returns immediately.
		StartCoroutine(UnitShowFirst());
	}

	/// <summary>
	/// ユニットのすっころがし演出
	/// </summary>
	private IEnumerator UnitShowFirst()
	{
		// Incremented before the check, so the first call sees 1 and proceeds, and any later call
		// before the next Reset sees 2 or more and stops.
		_UnitEffectCount++;
        if (_UnitEffectCount > 1)
        {
			yield break;
        }

		// Aタイプ演出
		if (!string.IsNullOrEmpty(_GachaExecInfo.unit_image_id) && _GachaExecInfo.new_flag == "1")
		{
			// Timing: the view appears; after 1 s the white background tweens play; after 0.5 s
			// more the text and image tween in; after another 1 s the second stage starts.
			_UnitFirstView.SetActive(true);
			yield return new WaitForSeconds(1);
			_UnitFirstWhiteBg.SetActive(true);
			foreach (var color in _UnitFirstWhiteBg.GetComponents<uTweenColor>())
			{
				color.ResetToBeginning();
				color.Play(true);
			}
			yield return new WaitForSeconds(0.5f);
			_UnitFirstText.SetActive(true);
			_UnitFirstImage.SetActive(true);
			_UnitFirstImage.GetComponent<uTweenPosition>().ResetToBeginning();
			_UnitFirstImage.GetComponent<uTweenPosition>().Play(true);

			_UnitFirstWhiteBg2.SetActive(true);
            yield return new WaitForSeconds(1);

			UnitShowSecond();

            // カードは止めておく
            _CardView.SetActive(false);
		}
		// 登場すっころがし演出を見せない場合名前を出しておしまい
		else
		{
			// Items with no unit image, or not new, end right after the card.
			EndEffect();
		}
	}

	/// <summary>
	/// ユニット演出2回目
	/// </summary>
	private void UnitShowSecond()
	{
		_UnitFirstView.SetActive(false);

		_UnitSecondView.SetActive(true);
		_UnitSecondWhiteBg.SetActive(true);
		// フェードインしていく
		_UnitSecondWhiteBg.GetComponent<uTweenColor>().ResetToBeginning();
		_UnitSecondWhiteBg.GetComponent<uTweenColor>().Play(true);
		_UnitSecondImage.SetActive(true);
		_UnitSecondButtonUnitName.GetComponent<Text>().text = _GachaExecInfo.unit_name;
		_UnitSecondButtonUnitName.SetActive(true);

		// 演出が終わったらシーン遷移させていく
		StartCoroutine(FinishBlur());
	}

	/// <summary>
	/// ブラー表示終了＞次へ
	/// </summary>
	private IEnumerator FinishBlur()
	{
		// ブラーをかけて装飾的に見せていく
		_UnitBlurGameObject.SetActive(true);

		// Set inside the subscription and polled by WaitUntil, which is how the coroutine waits
		// for the interval loop to finish.
		bool isFinished = false;

		yield return new WaitForSeconds(0.5f);

		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Other", 128);
		_UnitBlurGameObject.GetComponent<RawImage>().enabled = true;
		var blurMaterial = _UnitBlurGameObject.GetComponent<RawImage>().material;

		SingleAssignmentDisposable disposable = new SingleAssignmentDisposable();
		
		// Every 20 ms alpha drops by 0.03 and blur distance grows by 0.02. Starting from alpha 1
		// this takes 34 ticks, about 0.68 s. AddTo(this) also disposes the subscription if this
		// component is destroyed first.
		disposable.Disposable = Observable.Interval(TimeSpan.FromMilliseconds(20))
												 .Subscribe(_ =>
		{
			// シェーダーのパラメーターを変更していく
			float blurDistance = blurMaterial.GetFloat("_BlurDistance");
			Color rgb = blurMaterial.GetColor("_ApplyColor");
			rgb.a -= 0.03f;

			blurMaterial.SetFloat("_BlurDistance", blurDistance + 0.02f);
			blurMaterial.SetColor("_ApplyColor", rgb);

			if (rgb.a <= 0)
			{
				// On finishing, the image is hidden and the material is set back to distance 0 and
				// alpha 1, so the next run starts from the same values; disposing stops the
				// interval.
				_UnitBlurGameObject.GetComponent<RawImage>().enabled = false;
				// 元に戻す
				blurMaterial.SetFloat("_BlurDistance", 0);
				rgb.a = 1;
				blurMaterial.SetColor("_ApplyColor", rgb);

				// 処理を止める
				disposable.Dispose();
				isFinished = true;
			}
		}).AddTo(this);

		yield return new WaitUntil(() => isFinished);

		yield return new WaitForSeconds(1);

		UnitStory();
	}

	/// <summary>
	/// ユニットのストーリー部分
	/// </summary>
	private void UnitStory()
	{
		// A null or empty comment skips the story and ends the effect.
		if (string.IsNullOrEmpty(_GachaExecInfo.comment))
		{
			// 処理を止める
			EndEffect();
			return;
		}

		// 装飾が終わったら一応消しておく
		_UnitSecondView.SetActive(false);
		_UnitBlurGameObject.SetActive(false);
		_UnitStoryView.SetActive(true);

		// ここからはユニットのコメントを出す
		_UnitStoryTapArea.SetActive(true);
		// 改行ごとに文章を分ける
		string[] commentLines = _GachaExecInfo.comment.Split('\n');
		// Example: a comment of two lines becomes two pages, and an empty line in it becomes a
		// blank page.
		foreach (var comment in commentLines)
		{
			Debug.Log(comment);
            _CommentList.Add(comment);
		}
		Debug.Log(_CommentCount);
		_UnitStoryComment.GetComponent<Text>().text = _CommentList[_CommentCount];
		_UnitStoryImage.SetActive(true);
		// The story image uses the "_m" file option instead of the default "_l".
		LoadUnitImage(_GachaExecInfo.unit_image_id, _UnitStoryImage, "_m");
		_UnitStoryName.GetComponent<Text>().text = _GachaExecInfo.unit_name;
        //ユニット演出の際の専用ボイスを再生する
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(4, "CS-SE-Unit" + _GachaExecInfo.unit_image_id, 2);

		// 文章が複数の場合は、次の文章をタップ促進させていく
		if (_CommentList.Count - 1 > _CommentCount)
		{
			_UnitStoryNextTapIcon.SetActive(true);
		}
	}

	/// <summary>
	/// Each finished sequence ends here. The unit's cue sheet is removed and the whole object is
	/// deactivated, which hides every panel at once.
	/// </summary>
	private void EndEffect()
	{
		// 必須のサウンドのセットIDを消していく
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Unit" + _GachaExecInfo.unit_image_id);

		Debug.Log("演出終了");
		gameObject.SetActive(false);
	}

	/// <summary>
	/// カードボードサイズと武器icon
	/// </summary>
	private void LoadCardImage()
	{
		// Picks the card icon by file type: set items show the weapon taken from the gift list,
		// weapons and units show their own image, and any other type gets an item icon with no
		// attribute.
		if (_GachaExecInfo.file_type_id == ((int)FileType.SetItem).ToString())
		{
			_CenterCardImage.GetComponent<CommonIconView>().SetWeaponIcon(setItemWeaponImageId,
			                                        _GachaExecInfo.rarity,
			                                        _GachaExecInfo.attribute_id, "0", true);
		}
		else if (_GachaExecInfo.file_type_id == ((int)FileType.Weapon).ToString())
		{
			_CenterCardImage.GetComponent<CommonIconView>().SetWeaponIcon(_GachaExecInfo.weapon_image_id,
			                                        _GachaExecInfo.rarity,
			                                        _GachaExecInfo.attribute_id, "0", true);
		}
		else if (_GachaExecInfo.file_type_id == ((int)FileType.Unit).ToString())
		{
			_CenterCardImage.GetComponent<CommonIconView>().SetUnitIcon(_GachaExecInfo.unit_image_id,
			                                        _GachaExecInfo.rarity,
			                                        _GachaExecInfo.attribute_id, "0", true);
		}
		else
		{
			_CenterCardImage.GetComponent<CommonIconView>().SetItemIcon(_GachaExecInfo.item_image_id,
			                                        _GachaExecInfo.rarity, true);
		}
	}

	// サーバーから画像を読み込む
	private void LoadUnitImage(string unitImageId, GameObject unitImage, string file_option = "_l")
	{
		// Builds the content path from the image id, a .png extension and the file option suffix
		// (default "_l"), then loads the texture onto the given object through a new
		// HttpTextureManager bound to this component.
		var contentPath = Manager.HttpManager.CreateContentsPath( 0, 10, unitImageId, ".png", unitImageId, file_option );
		new Manager.HttpTextureManager(this).LoadTexture(0, contentPath, unitImage);
	}
	
	private void Reset()
	{
		// エフェクト回数リセット
		_UnitEffectCount = 0;
		// Turns off every panel and clears texts, backgrounds and counters, so a reused object
		// starts each Init from the same state.
		_CardView.SetActive(false);
		_UnitFirstView.SetActive(false);
		_UnitSecondView.SetActive(false);
		_UnitStoryView.SetActive(false);

		// 背景のリセット
		_BgSR.SetActive(false);
		_BgSSR.SetActive(false);

		// カードのリセット
		_CenterCardImage.SetActive(false);
		_CenterCardWeaponRank.GetComponent<Text>().text = string.Empty;
		_CenterCardWeaponName.GetComponent<Text>().text = string.Empty;

		// 1回目のリセット
        _SkipArea.SetActive(false);
        _UnitFirstWhiteBg.SetActive(false);
		_UnitFirstWhiteBg2.SetActive(false);
		_UnitFirstText.SetActive(false);
		_UnitFirstImage.SetActive(false);

		// 2回目のリセット
		_UnitSecondWhiteBg.SetActive(false);
		_UnitSecondImage.SetActive(false);
		_UnitSecondButtonUnitName.GetComponent<Text>().text = string.Empty;
		_UnitBlurGameObject.SetActive(false);

		// ストーリーのリセット
		_UnitStoryComment.GetComponent<Text>().text = string.Empty;
		_UnitStoryImage.SetActive(false);
		_UnitStoryNextTapIcon.SetActive(false);
		_UnitStoryTapArea.SetActive(false);

		// 会話リストのリセット
		_CommentCount = 0;
		_CommentList.Clear();
	}
}
