/*
 * Popup listing a box gacha's contents. Init clears earlier rows, scrolls to the top, writes the
 * title, subtitle and box/remaining counts, then clones the hidden template once for each lottery
 * entry. OnClickClose plays a sound and deactivates the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Manager;
using Cri;
using UnityEngine.UI;

/// <summary>
/// ボックスガチャ商品ボックス情報
/// </summary>
public class GachaBoxView : SingletonMonoBehaviourFast<GachaBoxView>
{
	/// <summary>
	/// ガチャのタイトル名
	/// </summary>
	[SerializeField]
	private Text _GachaTitle;
	/// <summary>
	/// ガチャのサブタイトル名
	/// </summary>
	[SerializeField]
	private Text _GachaSubTitle;
	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField]
	private Text _GachaDescription;
	/// <summary>
	/// 表示テンプレート
	/// </summary>
	[SerializeField]
	private GameObject _ItemGameObject;
	/// <summary>
	/// アイテムを表示するスクロールビュー
	/// </summary>
	[SerializeField]
	private GameObject _ItemScrollView;
	/// <summary>
	/// アイテムを格納する次の親要素
	/// </summary>
	[SerializeField]
	private GameObject _ParentItemGameObject;

	/// <summary>
	/// アイテム情報のリスト
	/// </summary>
	private List<GameObject> _ItemList = new List<GameObject>();

	/// <summary>
	/// 外部から呼んで初期化
	/// </summary>
	/// <param name="gachaRateInfo">確率情報</param>
	/// <param name="gachaName">ガチャの名称</param>
	public void Init(Entity.UserGachaDto.GachaRateInfo gachaRateInfo, string gachaName)
	{
		// Destroys rows from a previous Init first, so reopening the popup does not stack
		// duplicate rows.
		Reset();
		//スクロールビューを一番上までスクロール
		_ItemScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		//ガチャのタイトル名
		_GachaTitle.text = string.Format("ボックスガチャ「{0}」", gachaName);
		_GachaSubTitle.text = "ボックス内訳";
		// Shows the current box number and the remaining item count exactly as the server sent
		// them.
		_GachaDescription.text = string.Format("現在のボックス数：{0}　残アイテム数：{1}", gachaRateInfo.box_no, gachaRateInfo.item_count);
		//テンプレートにアイテムを張り付ける
		foreach (var gacha_rarity in gachaRateInfo.gacha_rarity_list)
		{
			foreach (var loto in gacha_rarity.loto_list)
			{
				// Makes one clone for each loto entry across all rarity groups; for example, two
				// rarities with 3 and 4 entries give 7 rows. Passing false to SetParent keeps the
				// clone's local layout values under the new parent.
				var obj = Instantiate(_ItemGameObject);
				obj.SetActive(true);
				obj.transform.SetParent(_ParentItemGameObject.transform, false);
				obj.GetComponent<GachaRateListItem>().Init(gacha_rarity, loto);
				_ItemList.Add(obj);
			}
		}
	}

	/// <summary>
	/// 残りアイテムを初期化
	/// </summary>
	public void Reset()
	{
		// Unity's Destroy takes effect at the end of the frame, but the list is cleared right away
		// so the next Init starts empty.
		foreach (var obj in _ItemList)
		{
			Destroy(obj);
		}
		_ItemList.Clear();
	}

	/// <summary>
	/// 閉じるボタンを押した時の処理
	/// </summary>
	public void OnClickClose()
	{
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);
		gameObject.SetActive(false);
	}
}
