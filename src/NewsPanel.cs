using UnityEngine;
using UnityEngine.UI;

public class NewsPanel : MonoBehaviour
{
	/************************************************************************************
	 *     Serialize Field
	 ************************************************************************************/
	/* SerializeField Declaration---------------------------------- */
	[SerializeField]
	private GameObject _Background;
	[SerializeField]
	private GameObject _dateText;
	[SerializeField]
	private GameObject _titleText;

	private Entity.UserHomeDto.NewsInfo _data;

	private int index;

	public NewsPanel()
	{}

	public void Init(Entity.UserHomeDto.NewsInfo info, int bannerIndex)
	{
		index = bannerIndex;
		_data = info;

		_dateText.GetComponent<Text>().text = info.display_date;
		_titleText.GetComponent<Text>().text = info.title;

		string url = Manager.HttpManager.CreateContentsPath(0, 1, info.image_id, ".png", info.image_id, "_list");
		new Manager.HttpTextureManager(this).LoadTexture(0, url, _Background, true, ImageLoadCallback);
	}

	private void ImageLoadCallback(bool success)
	{
		if(success)
		{
			_Background.GetComponent<RectTransform>().sizeDelta = new Vector2(_Background.GetComponent<RawImage>().texture.width, _Background.GetComponent<RawImage>().texture.height);
		}
	}

	public void OnPanelTap()
	{
		#if TAP_EFECT_SYSTEM
		/* シーン遷移処理 */
		if (!ClickManager.Instance.isClickEvent()) return;
		#endif
		//効果音
		Manager.CriSoundManager.Instance.PlayCue(Manager.CriSoundManager.ACB_TYPE.SE_SYSTEM, "CS-SE-System", (int)Manager.CriSoundManager.SYSTEM_SE_CUE.SYSTEM_SE_SELECT);

		NewsView.Instance.ShowDetailText (_data, index);
	}
}
