/*
 * Popup that shows a gacha's detail_text and, on close, plays the system sound and deactivates its
 * own GameObject.
 */
using UnityEngine;
using Cri;
using Manager;
using UnityEngine.UI;

public class GachaAttentionView : SingletonMonoBehaviourFast<GachaAttentionView>
{
	/// <summary>
	/// ガチャテキスト情報
	/// </summary>
	[SerializeField]
	private Text _GachaText;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="gachaDetail">ガチャ詳細情報</param>
	public void Init(Entity.UserGachaDto.GachaDetail gachaDetail)
	{
		_GachaText.text = gachaDetail.detail_text;
	}

	/// <summary>
	/// 閉じるボタン押下時
	/// </summary>
	public void Close()
	{
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);
		gameObject.SetActive(false);
	}
}
