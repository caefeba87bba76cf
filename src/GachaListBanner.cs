/*
 * Represents one banner in the gacha group list. Init loads the banner image and schedule text,
 * picks a currency icon, grays the image when the group is disabled, and turns off the mask when
 * this group is the selected one. OnClick stores this banner's group as ApiCommonDto._gachaGroupId
 * and asks GachaView to fetch its info. OnMaskChange re-syncs the mask after the selection moves,
 * so only the selected banner shows with its Mask disabled.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class GachaListBanner : MonoBehaviour
{
	
	public void Init(UserGachaDto.GachaGroupInfo gachaGroupInfo)
	{
		this._gachaGroupId = gachaGroupInfo.gacha_group_id;
		string url = HttpManager.CreateContentsPath(1, 3, "gacha_banner_" + gachaGroupInfo.image_id, ".png", gachaGroupInfo.gacha_group_id, "_ss");
		new HttpTextureManager(this).UrlLoadTexture(url, this._BannerImage, true, null);
		this._BannerLimitText.GetComponent<Text>().text = gachaGroupInfo.open_schedule;
		Debug.Log("消費アイコン : " + gachaGroupInfo.money_type_id);
		string text = string.Empty;
		// money_type_id 2 uses the fixed icon suffix 1, and 3 uses the sub-platform id. Any other
		// value leaves text empty, so the icon is not set or activated.
		if (gachaGroupInfo.money_type_id == 2)
		{
			text = "gacha_money_type_" + 1.ToString();
			Debug.Log(text);
		}
		else if (gachaGroupInfo.money_type_id == 3)
		{
			text = "gacha_money_type_" + EnvironmentManager.SubPlatformId();
			Debug.Log(text);
		}
		if (text != string.Empty)
		{
			this._MoneyIcon.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/GachaScene/GachaAtlas", text);
			this._MoneyIcon.SetActive(true);
		}
		if (gachaGroupInfo.disable_flag == "1")
		{
			this._BannerImage.GetComponent<RawImage>().material = (Resources.Load("Material/DefultGray") as Material);
		}
		if (ApiCommonDto._gachaGroupId == this._gachaGroupId)
		{
			this._BannerMask.GetComponent<Mask>().enabled = false;
		}
	}

	
	public void OnClick()
	{
		// Clicking the already selected group does nothing.
		if (ApiCommonDto._gachaGroupId == this._gachaGroupId)
		{
			return;
		}
		// The click goes ahead when either the click manager allows an event or GachaView reports
		// cached info; it returns only when both are false.
		if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent() && !SingletonMonoBehaviourFast<GachaView>.Instance.GachaInfoCache())
		{
			return;
		}
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		ApiCommonDto._gachaGroupId = this._gachaGroupId;
		SingletonMonoBehaviourFast<GachaView>.Instance.GetGachaInfo(false);
	}

	
	public void OnMaskChange()
	{
		if (ApiCommonDto._gachaGroupId == this._gachaGroupId)
		{
			this._BannerMask.GetComponent<Mask>().enabled = false;
			return;
		}
		this._BannerMask.GetComponent<Mask>().enabled = true;
	}

	[SerializeField]
	public GameObject _BannerImage;

	[SerializeField]
	private GameObject _BannerMask;

	[SerializeField]
	private GameObject _BannerLimitText;

	[SerializeField]
	private GameObject _MoneyIcon;

	
	private string _gachaGroupId;
}
