/*
 * Feeds rows of an InfiniteScroll for the profile history lists. OnPostSetupItems registers
 * OnUpdateItem and sets the content height to itemScale times max. OnUpdateItem then hides rows
 * outside 0..max-1 and fills the others from gacha logs, one gacha's detail list or payment logs,
 * chosen by _listStateID. Set max and _listStateID before setup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Manager;
using Entity;

/* InfiniteScrollを拡張するサンプル */
[RequireComponent(typeof(InfiniteScroll))]
public class ProfileHistoryOnUpdateItem : UIBehaviour, IInfiniteScrollSetup
{
	/// <summary>
	/// CORE has no case, so its rows stay active but unfilled.
	/// </summary>
	public LOG_LIST_ID _listStateID = 0;

	// 個数
	[SerializeField, Range(1, 999)]
	private int max = 30;

	// ここから個数をセットする
	public void SetMax(int count)
	{
		// A call after OnPostSetupItems changes which rows show but not the content height.
		max = count;
	}

	public void OnPostSetupItems()
	{
		var scroll = GetComponent<InfiniteScroll>();

		// イベントハンドラを登録
		scroll.onUpdateItem.AddListener(OnUpdateItem);

		// スクロールタイプを変更
		GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;

		// スクロール座標調整
		var rect = GetComponent<RectTransform>();

		var size = rect.sizeDelta;
		// For example, itemScale 100 and max 30 give a content height of 3000.
		size.y = scroll.itemScale * max;
		rect.sizeDelta = size;
	}

	/// <summary>
	/// スクロールのアイテム更新スタート地点
	/// </summary>
	/// <param name="itemCount"></param>
	/// <param name="obj"></param>
	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		//要素数外だった場合アイテムパネルは表示しない
		if (itemCount < 0 || itemCount >= max)
		{
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);

		//タブによって表示処理を切り替える
		switch (_listStateID)
		{
			case LOG_LIST_ID.GACHA:
				if (ApiCommonDto.userGachaLog != null)
				{
					if (ApiCommonDto.userGachaLog.gacha_log.Count > itemCount)
					{
						obj.GetComponent<ProfileHistoryPanel>().Init(itemCount, ApiCommonDto.userGachaLog.gacha_log[itemCount]);
					}
					else
					{
						obj.SetActive(false);
					}
				}
				else
				{
					obj.SetActive(false);
				}
				break;
			case LOG_LIST_ID.GACHA_DETAIL:
				// Reads the log at ProfileView's _selectGachaIndex without a null check, so
				// userGachaLog must be loaded and the index valid.
				if (ApiCommonDto.userGachaLog.gacha_log[SingletonMonoBehaviourFast<ProfileView>.Instance._selectGachaIndex].gacha_list.Count > itemCount)
				{
					obj.GetComponent<ProfileHistoryPanel>().Init(ApiCommonDto.userGachaLog.gacha_log[SingletonMonoBehaviourFast<ProfileView>.Instance._selectGachaIndex].gacha_list[itemCount].name);
				}
				else
				{
					obj.SetActive(false);
				}
				break;
			case LOG_LIST_ID.PAYMENT:
				if (ApiCommonDto.userPaymentLog != null)
				{
					if (ApiCommonDto.userPaymentLog.payment_list.Count > itemCount)
					{
						obj.GetComponent<ProfileHistoryPanel>().Init(ApiCommonDto.userPaymentLog.payment_list[itemCount]);
					}
					else
					{
						obj.SetActive(false);
					}
				}
				else
				{
					obj.SetActive(false);
				}
				break;
		}
	}

	public enum LOG_LIST_ID
	{
		CORE = 0,
		GACHA = 1,
		GACHA_DETAIL = 2,
		PAYMENT = 3,
	}
}
