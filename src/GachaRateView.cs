/*
 * Builds the rate popup for the current gacha. Init destroys the previous sections, scrolls to the
 * top, and creates one GachaRateList section per rarity in gacha_rate_info. It also gathers each
 * rarity's overall rate into a summary line and parents the sections in display order. _RarityList
 * maps display order to the section object, which lets Reset destroy them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class GachaRateView : SingletonMonoBehaviourFast<GachaRateView>
{
	
	public void Init(string gachaName)
	{
		this.Reset();
		this._ItemScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
		string ssrRate = string.Empty;
		string srRate = string.Empty;
		string rRate = string.Empty;
		string nRate = string.Empty;
		this._GachaTitle.text = string.Format("提供割合「{0}」", gachaName);
		foreach (UserGachaDto.GachaRarityInfo gachaRarityInfo in ApiCommonDto.userGachaInfo.gacha_rate_info.gacha_rarity_list)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._RarityGameObject);
			// Rarity 4 (SSR) is stored under key 1, 3 (SR) under 2, 2 (R) under 3 and 1 (N) under
			// 4, so ascending keys list SSR first down to N. int.Parse throws on non-numeric text.
			int rarity = int.Parse(gachaRarityInfo.rarity);
			if (rarity != 1)
			{
				if (rarity != 2)
				{
					if (rarity != 3)
					{
						if (rarity == 4)
						{
							ssrRate = gachaRarityInfo.rate;
							gameObject.GetComponent<GachaRateList>().Init(GachaRarityType.SSR, gachaRarityInfo);
							// Dictionary.Add throws on a duplicate key, so two entries with the
							// same rarity stop Init at that point.
							this._RarityList.Add(1, gameObject);
						}
					}
					else
					{
						srRate = gachaRarityInfo.rate;
						gameObject.GetComponent<GachaRateList>().Init(GachaRarityType.SR, gachaRarityInfo);
						this._RarityList.Add(2, gameObject);
					}
				}
				else
				{
					rRate = gachaRarityInfo.rate;
					gameObject.GetComponent<GachaRateList>().Init(GachaRarityType.R, gachaRarityInfo);
					this._RarityList.Add(3, gameObject);
				}
			}
			else
			{
				nRate = gachaRarityInfo.rate;
				gameObject.GetComponent<GachaRateList>().Init(GachaRarityType.N, gachaRarityInfo);
				this._RarityList.Add(4, gameObject);
			}
		}
		this._GachaRareText.text = string.Empty;
		if (ssrRate != string.Empty)
		{
			this._GachaRareText.text += string.Format("SSR：{0}\u3000", ssrRate);
		}
		if (srRate != string.Empty)
		{
			this._GachaRareText.text += string.Format("SR：{0}\u3000", srRate);
		}
		if (rRate != string.Empty)
		{
			this._GachaRareText.text += string.Format("R：{0}\u3000", rRate);
		}
		if (nRate != string.Empty)
		{
			this._GachaRareText.text += string.Format("N：{0}\u3000", nRate);
		}
		// Sorting by key sets the sibling order under the parent, which is the on-screen order.
		foreach (KeyValuePair<int, GameObject> keyValuePair in from rare in this._RarityList
		orderby rare.Key
		select rare)
		{
			keyValuePair.Value.transform.SetParent(this._ParentRarityGameObject.transform, false);
			keyValuePair.Value.SetActive(true);
		}
	}

	
	/// <summary>
	/// Destroys every section object and empties the map, so a later Init can reuse the same keys
	/// without duplicates.
	/// </summary>
	public void Reset()
	{
		foreach (KeyValuePair<int, GameObject> keyValuePair in this._RarityList)
		{
			UnityEngine.Object.Destroy(keyValuePair.Value);
		}
		this._RarityList.Clear();
	}

	
	public void OnClickClose()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		base.gameObject.SetActive(false);
	}

	
	[SerializeField]
	private Text _GachaTitle;

	
	[SerializeField]
	private GameObject _RarityGameObject;

	
	[SerializeField]
	private GameObject _ParentRarityGameObject;

	
	[SerializeField]
	private Text _GachaRareText;

	
	[SerializeField]
	private GameObject _ItemScrollView;

	
	private Dictionary<int, GameObject> _RarityList = new Dictionary<int, GameObject>();
}
