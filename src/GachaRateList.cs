/*
 * Builds one rarity section of the rate table. It titles the section with the rarity name, creates
 * one GachaRateListItem row per loto entry under _RateList from the _ItemGameObject template, and
 * resizes itself to fit.
 */
using System;
using Entity;
using UnityEngine;
using UnityEngine.UI;

public class GachaRateList : MonoBehaviour
{
	
	public void Init(GachaRarityType gachaRarityType, UserGachaDto.GachaRarityInfo gachaRarityInfo)
	{
		this._RateTitle.text = string.Format("出現{0}ギア", gachaRarityType.ToString());
		int itemCount = 0;
		foreach (UserGachaDto.GachaLotoInfo gachaLotoInfo in gachaRarityInfo.loto_list)
		{
			itemCount++;
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._ItemGameObject);
			gameObject.SetActive(true);
			gameObject.transform.SetParent(this._RateList.transform, false);
			gameObject.GetComponent<GachaRateListItem>().Init(gachaRarityInfo, gachaLotoInfo);
		}
		// Height is the row count times the template row height, plus 200. For example, 5 rows of
		// height 80 give 600, which is applied to both the background and this object while their
		// widths stay the same.
		float height = (float)itemCount * this._ItemGameObject.GetComponent<RectTransform>().sizeDelta.y + 200f;
		Vector2 sizeDelta = this._RateBg.GetComponent<RectTransform>().sizeDelta;
		this._RateBg.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, height);
		Vector2 sizeDelta2 = base.gameObject.GetComponent<RectTransform>().sizeDelta;
		base.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta2.x, height);
	}

	[SerializeField]
	private Text _RateTitle;

	
	[SerializeField]
	private GameObject _RateBg;

	
	[SerializeField]
	private GameObject _RateList;

	
	[SerializeField]
	private GameObject _ItemGameObject;
}
