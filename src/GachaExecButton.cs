/*
 * One gacha exec button for a single gacha entry. Init parses money_type_id into _GachaMoneyType
 * and fills the step, count and price labels, and a click routes by price and money type to a free
 * exec post, to GachaDetailView.ExecMoneyPurchase, or to the GachaExecView confirmation popup.
 */
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class GachaExecButton : MonoBehaviour {

	[SerializeField]
	private GameObject _StepNumGameObject;	// ステップ枠
	[SerializeField]
	private Text _StepNumText;				// ステップ番号テキスト
	[SerializeField]
	private Text _GachaExecCount;			// ガチャ回数テキスト
	[SerializeField]
	private Text _GachaMoney;				// 価格テキスト
	[SerializeField]
	private GameObject _GachaCoreIcon;		// コアアイコン
	[SerializeField]
	private GameObject _GachaExecView;		// ガチャ選択時にポップアップを表示
	[SerializeField]
	private GameObject _GachaOverlay;		// 無効時オーバーレイ

	private UserGachaDto.GachaInfo _GachaInfo;	// このボタンで実行するガチャ情報
	public int _GachaMoneyType;

	public void Init(UserGachaDto.GachaInfo gachaInfo)
	{
		_GachaInfo = gachaInfo;

		// int.Parse throws on a money_type_id that is not an integer, which stops Init before any
		// label is filled.
		_GachaMoneyType = int.Parse(_GachaInfo.money_type_id);
		
		UpdateStepCount();
		UpdateGachaCount();
		UpdateMoney();

		// The overlay is only ever switched on, so a button relies on being a fresh instance to
		// start without it.
		if (_GachaInfo.disable_flag == "1")
		{
			_GachaOverlay.SetActive(true);
		}
	}

	// ガチャボタンを押した時
	public void OnClickGachaButton()
	{
		// When ClickManager rejects the click, the method returns before any sound or action.
		if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
		{
			return;
		}
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		// ガチャを実行
		ExecGachaButton();
	}

	// ガチャを実行
	private void ExecGachaButton()
	{
		// ガチャ情報(APIに渡す)
		ApiCommonDto._gachaId = _GachaInfo.gacha_id;

		// 無料ガチャならAPIコール
		if (_GachaInfo.money == "0")
		{
			// _gachaId is set first because ExecMoneyPurchase and GachaDetailView read it; a price
			// of exactly "0" executes with type 0 and no confirmation.
			SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaExecApi>().PostData(_GachaInfo.gacha_id, 0, string.Empty);

			return;
		}
		
		// Money type 3 goes to store purchase; every other paid type opens the confirmation popup.
		if (_GachaMoneyType == 3)
		{
			SingletonMonoBehaviourFast<GachaDetailView>.Instance.ExecMoneyPurchase();
			return;
		}

		// ガチャ選択確認ポップアップへ遷移.
		_GachaExecView.SetActive(true);
		SingletonMonoBehaviourFast<GachaExecView>.Instance.Init();
	}

	// ステップ数更新
	private void UpdateStepCount()
	{
		if (string.IsNullOrEmpty(_GachaInfo.gacha_count_text))
		{
			_StepNumGameObject.SetActive(false);
			return;
		}
		_StepNumText.text = _GachaInfo.gacha_count_text;
	}

	// ガチャ回数更新
	private void UpdateGachaCount()
	{
		_GachaExecCount.text = _GachaInfo.exec_count;
	}

	/// <summary>
	/// 価格更新.
	/// </summary>
	private void UpdateMoney()
	{
		// コアチケットコアアイコン非表示
		if(_GachaMoneyType == 3)
		{
			// Type 3 hides the icon, types 4, 1 and 2 use fixed item ids, and any other type uses
			// the entry's own money_type_id and money_rarity.
			_GachaCoreIcon.SetActive(false);
		}
		else if (_GachaMoneyType == 4)	// チケット
		{
			_GachaCoreIcon.GetComponent<CommonIconView>().SetItemIcon("4020001", "4", true);
		}
		else if(_GachaMoneyType == 1 || _GachaMoneyType == 2)	// ゲーム内コアを指定
		{
			_GachaCoreIcon.GetComponent<CommonIconView>().SetItemIcon("4010001", "4", true);
		}
		else
		{
			_GachaCoreIcon.GetComponent<CommonIconView>().SetItemIcon(_GachaInfo.money_type_id, _GachaInfo.money_rarity, true);
		}

		if (_GachaMoneyType == 3)
		{
			// With buy_type_name "A" and money "300", SubPlatformId 6 shows "300A" and other
			// platforms show "A300".
			if(EnvironmentManager.SubPlatformId() == 6)
			{
				_GachaMoney.text = _GachaInfo.money + _GachaInfo.buy_type_name;
			}
			else
			{
				_GachaMoney.text = _GachaInfo.buy_type_name + _GachaInfo.money;
			}
		}
		else
		{
			_GachaMoney.text = _GachaInfo.money;
		}


	}
}
