/*
 * Shows the cards from the last gacha execution and decides where to go next. Init runs ResetView,
 * then builds one card per execution entry, choosing the icon by file_type_id and spreading the
 * cards over three rows. OnClickToDetail goes to the first-unit view if any entry has a comment;
 * otherwise it reloads the gacha scene with view type 1.
 */
using System;
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class GachaResultView : SingletonMonoBehaviourFast<GachaResultView>
{
	
	public void Init()
	{
		this.ResetView();
		this.SetResultImageList();
	}

	public void OnClickToDetail()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// Scans until the first entry with a non-empty comment, which is the same filter
		// GachaFirstUnitView.Init uses.
		bool hasComment = false;
		using (List<UserGachaDto.GachaExecInfo>.Enumerator enumerator = ApiCommonDto.userGachaExec.gacha_exec_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (!string.IsNullOrEmpty(enumerator.Current.comment))
				{
					hasComment = true;
					break;
				}
			}
		}
		if (hasComment)
		{
			// Registers the story BGM cue sheet before switching views; GachaFirstUnitView.Init
			// then plays it.
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet("CS-BGM-Story");
			SingletonMonoBehaviourFast<GachaSceneManager>.Instance.ToGachaFirstUnitView();
			return;
		}
		ApiCommonDto.gachaViewType = 1;
		NextSceneManager._nextSceneName = "SCENE_GACHA";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}

	
	public void ResetView()
	{
		// Destroys each tracked card and hides the second and last rows; the first row stays
		// active.
		using (List<GameObject>.Enumerator enumerator = this._ItemImageList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject obj = enumerator.Current;
				UnityEngine.Object.Destroy(obj);
			}
		}
		this._ResultCardList2.SetActive(false);
		this._ResultCardListLast.SetActive(false);
	}

	
	private void SetResultImageList()
	{
		// _GachaIndex is the position of the current card, and it decides which row the card goes
		// into.
		this._GachaIndex = 0;
		foreach (UserGachaDto.GachaExecInfo gachaExecInfo in ApiCommonDto.userGachaExec.gacha_exec_list)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._ResultCardItem);
			gameObject.SetActive(true);
			// Type 10 gets a unit icon, 30 a weapon icon and 40 an item icon. Any other value
			// leaves the card with the template's own look.
			int fileTypeId = int.Parse(gachaExecInfo.file_type_id);
			if (fileTypeId != 10)
			{
				if (fileTypeId != 30)
				{
					if (fileTypeId == 40)
					{
						gameObject.GetComponent<CommonIconView>().SetItemIcon(gachaExecInfo.item_image_id, gachaExecInfo.rarity, true);
					}
				}
				else
				{
					gameObject.GetComponent<CommonIconView>().SetWeaponIcon(gachaExecInfo.weapon_image_id, gachaExecInfo.rarity, gachaExecInfo.attribute_id, "0", true);
				}
			}
			else
			{
				gameObject.GetComponent<CommonIconView>().SetUnitIcon(gachaExecInfo.unit_image_id, gachaExecInfo.rarity, gachaExecInfo.attribute_id, "0", true);
			}
			// Positions 0–4 go to row 1 and 5–9 to row 2; position 10 and above go to the last
			// row. Each card in the last row also raises _ResultCardArea by 90, so 11 cards lift
			// it 90 and 12 lift it 180.
			if (this._GachaIndex <= 4)
			{
				gameObject.transform.SetParent(this._ResultCardList1.transform, false);
			}
			else if (this._GachaIndex >= 5 && this._GachaIndex < 10)
			{
				this._ResultCardList2.SetActive(true);
				gameObject.transform.SetParent(this._ResultCardList2.transform, false);
			}
			else
			{
				this._ResultCardListLast.SetActive(true);
				gameObject.transform.SetParent(this._ResultCardListLast.transform, false);
				Vector2 vector = this._ResultCardArea.GetComponent<RectTransform>().localPosition;
				this._ResultCardArea.GetComponent<RectTransform>().localPosition = new Vector2(vector.x, vector.y + 90f);
			}
			// Tracking each card lets ResetView destroy it.
			this._ItemImageList.Add(gameObject);
			this._GachaIndex++;
		}
	}

	
	[SerializeField]
	private GameObject _ResultCardItem;
	
	[SerializeField]
	private GameObject _ResultCardArea;

	
	[SerializeField]
	private GameObject _ResultCardList1;

	
	[SerializeField]
	private GameObject _ResultCardList2;

	
	[SerializeField]
	private GameObject _ResultCardListLast;

	
	private int _GachaIndex;

	 
	private List<GameObject> _ItemImageList = new List<GameObject>();
}
