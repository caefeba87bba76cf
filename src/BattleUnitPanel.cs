/*
 * Drives one party unit's battle panel. Init loads the unit icon and up to two active-skill icons
 * over HTTP, records the skill ids, and shows HP; when the unit has a special skill it also shows
 * the SP gauge. UpdateHp and UpdateSp resize the gauges from current and max values. UpdateSp also
 * sets _isSpSkill and plays a full-gauge effect the first time SP reaches max. The three button
 * handlers share _setSkillId and _setSkillTypeId as one selection: 0 none, 1 special, 2 active
 * skill 1, 3 active skill 2. Selecting one moves the other backgrounds to their off positions, and
 * pressing the selected one again clears it. The Unset and reset methods also clear this
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;
using UniRx;
using uTools;
using Helper;

public class BattleUnitPanel : MonoBehaviour
{
	[SerializeField] private GameObject _UnitIcon;
	[SerializeField] private GameObject _ActiveSkillBg1;
	[SerializeField] private GameObject _SkillOn1;
	[SerializeField] private GameObject _WaitTurn1;
	[SerializeField] private GameObject _ActiveSkillBg2;
	[SerializeField] private GameObject _SkillOn2;
	[SerializeField] private GameObject _WaitTurn2;
	[SerializeField] private GameObject _UnitStatus;
	[SerializeField] private GameObject _HpView;
	[SerializeField] private GameObject _HpGaugeText;
	[SerializeField] private GameObject _SpView;
	[SerializeField] private GameObject _SpGaugeText;
	[SerializeField] private GameObject _SpSkill;
	[SerializeField] private GameObject _SpChargeGuage;
	[SerializeField] private GameObject _SpFullGuage;
	[SerializeField] private GameObject _SpFullGuageLight;
	[SerializeField] private GameObject _SateIconList;

	/// <summary>
	/// Skill ids default to "0", which the button handlers treat as no skill. An id stays "0" when
	/// Init receives fewer skills.
	/// </summary>
	public string _activeSkillId1 = "0";
	public string _activeSkillId2 = "0";
	public string _specialSkillId = "0";
	public string _setSkillId = "0";
	/// <summary>
	/// Selected kind: 0 none, 1 special skill, 2 active skill 1, 3 active skill 2.
	/// </summary>
	public int _setSkillTypeId = 0;

	/// <summary>
	/// Set when SP first reaches max. It gates the special-skill button and stops the full-gauge
	/// effect from replaying until SpSkillUnset clears it.
	/// </summary>
	private bool _isSpSkill = false;

	public GameObject SateIconList()
	{
		return _SateIconList;
	}

	/////////////////////////////
	/// ユニットステータスを初期化
	public void Init(Entity.UnitEntity.UnitBattleInfo unitInfo)
	{
		string url = string.Empty;

		url = HttpManager.CreateContentsPath(0,
			                 10, unitInfo.unit_id,
			                 ".png", unitInfo.unit_id, "_icon");
		new HttpTextureManager(this).LoadTexture(0, url, _UnitIcon, true);
		// Only the first two entries of active_skill_list are used: index 0 fills slot 1 and index
		// 1 fills slot 2. Further entries are skipped even though the counter keeps rising.
		int count = 0;
		foreach (UnitEntity.ActiveSkillInfo active_skill in unitInfo.active_skill_list)
		{            
			if (count == 0)
			{
				url = HttpManager.CreateContentsPath(0,
					10, unitInfo.active_skill_list[count].active_skill_id,
					".png", unitInfo.unit_id, "_skill");
				new HttpTextureManager(this).LoadTexture(0, url, _SkillOn1, true);
				// Init enables a slot's button only when that slot receives a skill, so with a
				// single skill slot 2's button keeps whatever state it already had.
				_SkillOn1.GetComponent<Button>().enabled = true;
				_activeSkillId1 = unitInfo.active_skill_list[count].active_skill_id;

				//EXスキルはチュートリアル中はアクティブにはならない
				if (ApiCommonDto.tutorialFlag)
				{
					_SkillOn1.GetComponent<RawImage>().material = Resources.Load("Material/DefultGray") as Material;
				}

			}
			else if (count == 1)
			{
				url = HttpManager.CreateContentsPath(0,
					10, unitInfo.active_skill_list[count].active_skill_id,
					".png", unitInfo.unit_id, "_skill");
				new HttpTextureManager(this).LoadTexture(0, url, _SkillOn2, true);
				_SkillOn2.GetComponent<Button>().enabled = true;
				_activeSkillId2 = unitInfo.active_skill_list[count].active_skill_id;
			}
			count = count + 1;
		}

		_HpGaugeText.GetComponent<Text>().text = unitInfo.hp.ToString();
		// Without special skill info the SP gauge stays hidden, which makes UpdateSp do nothing.
		// The icon button is also not enabled here, so GetPanelState reports false until
		// EnablePanel runs.
		if (unitInfo.sp_skill_info != null)
		{
			_SpGaugeText.SetActive(true);
			// Starts the readout at 0.00%, with the decimal part drawn in a smaller size.
			_SpGaugeText.GetComponent<Text>().text = string.Format("{0}<size=20>.{1}%</size>", "0", "00");
			_SpView.SetActive(true);
			_specialSkillId = unitInfo.sp_skill_info.sp_skill_id;
			_UnitIcon.GetComponent<Button>().enabled = true;
		}

		_UnitStatus.SetActive(true);

	}

	/////////////////////////////
	/// HPを更新
	public void UpdateHp(int maxHp, int hp)
	{
		_HpGaugeText.GetComponent<Text>().text = hp.ToString();
		// The bar width comes from the party HP gauge's max width scaled by hp against maxHp; the
		// height stays fixed.
		float hpbar_size = GaugeHelper.GaugeSize(BattleConstants.GAUGE_HP_MAX_PARTY.x, hp, maxHp);
		_HpView.GetComponent<RectTransform>().sizeDelta = new Vector2(hpbar_size, BattleConstants.GAUGE_HP_MAX_PARTY.y);
	}

	/////////////////////////////
	/// SPを更新
	public void UpdateSp(int maxSp, int sp)
	{
		// The SP view is active only for units that had sp_skill_info in Init.
		if (_SpView.activeSelf)
		{
			// Uses two decimals and the invariant culture so the separator is always '.' for the
			// Split below. For example, sp 150 of maxSp 400 gives "37.50", shown as "37" followed
			// by a smaller ".50%".
			string spRatio = ((float)sp / (float)maxSp * 100).ToString("N2", System.Globalization.CultureInfo.InvariantCulture);
			_SpGaugeText.GetComponent<Text>().text = string.Format("{0}<size=20>.{1}%</size>", spRatio.Split('.')[0], spRatio.Split('.')[1]) ;
			float spbar_size = GaugeHelper.GaugeSize(BattleConstants.GAUGE_SP_MAX_PARTY.x, sp, maxSp);
			_SpView.GetComponent<RectTransform>().sizeDelta = new Vector2(spbar_size, BattleConstants.GAUGE_SP_MAX_PARTY.y);
			// The charge image tweens from its current fill amount to the GaugeHelper.GaugeSize
			// value for 0.82, so the gauge animates from its previous level.
			float fullGaugeSize = GaugeHelper.GaugeSize(0.82f, sp, maxSp);
			_SpChargeGuage.GetComponent<uTweenImage>().from = _SpChargeGuage.GetComponent<Image>().fillAmount;
			_SpChargeGuage.GetComponent<uTweenImage>().to = fullGaugeSize;
			// Resetting before Play restarts the tween from the newly set from value on every
			// update.
			_SpChargeGuage.GetComponent<uTweenImage>().ResetToBeginning();
			_SpChargeGuage.GetComponent<uTweenImage>().Play(true);
			// Fires only on the update where sp equals maxSp exactly and the flag is still clear;
			// an sp above maxSp does not trigger it.
			if (sp == maxSp && !_isSpSkill)
			{
				_isSpSkill = true;
				_SpFullGuage.SetActive(true);
				_SpFullGuage.GetComponent<Image>().fillAmount = 1;
				_SpFullGuageLight.SetActive(true);
				_SpFullGuageLight.GetComponent<uTweenAlpha>().ResetToBeginning();
				_SpFullGuageLight.GetComponent<uTweenAlpha>().Play(true);
				// Hides the light after 0.55 s. AddTo(this) disposes the timer if this component's
				// GameObject is destroyed first.
				Observable.Timer(System.TimeSpan.FromSeconds(0.55)).Subscribe(x => {
					_SpFullGuageLight.SetActive(false);
				}).AddTo(this);

				//SPスキルで必殺点滅処理
				SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetType.Battle, "CS-SE-Battle", 230);
				// Blinks the special-skill image off and on twice (0.07 s off, 0.02 s on) and then
				// plays its alpha tween. After another 0.5 s it hides the image, restores it, and
				// enables the full-gauge tween.
				_SpSkill.SetActive(true);
				Observable.Timer(System.TimeSpan.FromSeconds(0.07)).Subscribe(a => {
					_SpSkill.GetComponent<Image>().enabled = false;            
					Observable.Timer(System.TimeSpan.FromSeconds(0.02)).Subscribe(b => {
						_SpSkill.GetComponent<Image>().enabled = true;
						Observable.Timer(System.TimeSpan.FromSeconds(0.07)).Subscribe(c => {
							_SpSkill.GetComponent<Image>().enabled = false;
							Observable.Timer(System.TimeSpan.FromSeconds(0.02)).Subscribe(d => {
								_SpSkill.GetComponent<Image>().enabled = true;
								_SpSkill.GetComponent<uTweenAlpha>().ResetToBeginning();
								_SpSkill.GetComponent<uTweenAlpha>().Play(true);
								Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe(g => {
									_SpSkill.SetActive(false);
									// Restores full opacity after the alpha tween so the image is
									// fully visible the next time it is shown.
									_SpSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
									_SpSkill.GetComponent<Image>().enabled = true;
									_SpFullGuage.GetComponent<uTweenImage>().enabled = true;
								}).AddTo(this);

							}).AddTo(this);
						}).AddTo(this);
					}).AddTo(this);
				}).AddTo(this);
			}
		}
	}

	/////////////////////////////
	/// 発動待機ターン表示1
	public void SetWaitActiveSkill1(int turn)
	{
		// A turn count of 0 means the skill is ready. The text is cleared, which
		// OnActiveSkill1Button checks, and the gray material is removed.
		if (turn == 0)
		{
			_WaitTurn1.GetComponent<Text>().text = string.Empty;
			_SkillOn1.GetComponent<RawImage>().material = null;
		}
		else
		{
			_WaitTurn1.GetComponent<Text>().text = turn.ToString();
			_SkillOn1.GetComponent<RawImage>().material = Resources.Load("Material/DefultGray") as Material;
		}
	}

	/////////////////////////////
	/// 発動待機ターン表示2
	public void SetWaitActiveSkill2(int turn)
	{
		// Works like SetWaitActiveSkill1, but for slot 2 and OnActiveSkill2Button.
		if (turn == 0)
		{
			_WaitTurn2.GetComponent<Text>().text = string.Empty;
			_SkillOn2.GetComponent<RawImage>().material = null;
		}
		else
		{
			_WaitTurn2.GetComponent<Text>().text = turn.ToString();
			_SkillOn2.GetComponent<RawImage>().material =  Resources.Load("Material/DefultGray") as Material;
		}
	}


	/////////////////////////////
	/// ユニットパネルの状態を返す
	public bool GetPanelState()
	{
		// Init enables the icon button only for units with a special skill; DisablePanel and
		// EnablePanel toggle it later.
		return _UnitIcon.GetComponent<Button>().enabled;
	}

	/////////////////////////////
	/// ユニットパネルを無効化
	public void DisablePanel()
	{
		// Turns off all three buttons and grays the unit icon.
		_SkillOn1.GetComponent<Button>().enabled = false;
		_SkillOn2.GetComponent<Button>().enabled = false;
		_UnitIcon.GetComponent<Button>().enabled = false;
		_UnitIcon.GetComponent<RawImage>().material = Resources.Load("Material/DefultGray") as Material;
	}

	/////////////////////////////
	/// ユニットパネルを有効化
	public void EnablePanel()
	{
		// Re-enables all three buttons, even for slots that Init gave no skill.
		_SkillOn1.GetComponent<Button>().enabled = true;
		_SkillOn2.GetComponent<Button>().enabled = true;
		_UnitIcon.GetComponent<Button>().enabled = true;
		_UnitIcon.GetComponent<RawImage>().material = null;
	}
	
	/////////////////////////////
	/// アクティブスキル1を選択
	public void OnActiveSkill1Button()
	{
		//チュートリアル中にアクティブスキル以外は発動できない
		if (ApiCommonDto.tutorialFlag && !BattleTutorialView.Instance._isActiveSkill)
		{
			return;
		}

		// Acts only when slot 1 holds a skill and no wait-turn count is shown.
		if (_activeSkillId1 != "0" && _WaitTurn1.GetComponent<Text>().text == string.Empty)
		{
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetType.Battle, "CS-SE-Battle", 201);
			// A press while nothing or another kind is selected selects slot 1. A press while slot
			// 1 is already selected clears the selection.
			if (_setSkillTypeId != 2)
			{
				_setSkillId = _activeSkillId1;
				_setSkillTypeId = 2;
				_ActiveSkillBg1.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_A_POISION_ON;
				// Moves slot 2's background to its off position in case slot 2 was selected.
				_ActiveSkillBg2.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_B_POISION;
				_SpSkill.SetActive(false);
			}
			else
			{
				_setSkillId = "0";
				_setSkillTypeId = 0;
				// Slot 2's background is already off whenever slot 1 is selected, so only slot 1's
				// needs moving.
				_ActiveSkillBg1.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_A_POISION;
				_SpSkill.SetActive(false);
			}
		}
	}

	/////////////////////////////
	/// アクティブスキル2を選択
	public void OnActiveSkill2Button()
	{
		//チュートリアル中はEXスキルは発動できない
		if (ApiCommonDto.tutorialFlag)
		{
			// During the tutorial, slot 2 ignores every press, while slot 1 can still be allowed
			// by the tutorial view.
			return;
		}


		// Same checks and toggling as OnActiveSkill1Button, using type 3 and slot 2's background.
		if (_activeSkillId2 != "0" && _WaitTurn2.GetComponent<Text>().text == string.Empty)
		{
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetType.Battle, "CS-SE-Battle", 201);
			if (_setSkillTypeId != 3)
			{
				_setSkillId = _activeSkillId2;
				_setSkillTypeId = 3;
				_ActiveSkillBg2.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_B_POISION_ON;
				_ActiveSkillBg1.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_A_POISION;
				_SpSkill.SetActive(false);
			}
			else
			{
				_setSkillId = "0";
				_setSkillTypeId = 0;
				_ActiveSkillBg2.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_B_POISION;
				_SpSkill.SetActive(false);
			}
		}
	}

	///////////////////////////
	/// アクティブスキルの発動を解除
	public void ActiveSkillUnset()
	{
		// Clears the selection and moves both backgrounds off, leaving the SP flag and SP display
		// untouched.
		_setSkillId = "0";
		_setSkillTypeId = 0;
		_ActiveSkillBg1.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_A_POISION;
		_ActiveSkillBg2.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_B_POISION;
	}

	///////////////////////////
	/// スペシャルスキル発動を解除
	public void SpSkillUnset()
	{
		// Clearing the flag blocks the special button until SP reaches max again, which also lets
		// the full-gauge effect replay.
		_isSpSkill = false;
		_setSkillId = "0";
		_setSkillTypeId = 0;
		_SpFullGuage.SetActive(false);
		_SpFullGuage.GetComponent<uTweenImage>().enabled = false;
		_SpSkill.SetActive(false);
	}
	///////////////////////////
	/// スペシャルスキル表示を解除
	public void SpSkillDisplayReset()
	{
		// Clears the selection and hides the marker but keeps _isSpSkill, so the special skill can
		// still be selected again.
		_setSkillId = "0";
		_setSkillTypeId = 0;
		_SpSkill.SetActive(false);
	}

	/////////////////////////////
	/// スペシャルスキルを選択
	public void OnSpecialSkillButton()
	{
		//チュートリアル中に必殺スキル以外は発動しない
		if (ApiCommonDto.tutorialFlag && !BattleTutorialView.Instance._isSpcialSkill)
		{
			return;
		}

		// Requires a special skill id from Init and _isSpSkill set by a full gauge.
		if (_specialSkillId != "0" && _isSpSkill)
		{
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetType.Battle, "CS-SE-Battle", 201);
			// Also reselects when type 1 is already set but the marker is hidden, for example
			// after the full-gauge sequence deactivated it.
			if (_setSkillTypeId != 1 || !_SpSkill.activeSelf)
			{
				_setSkillId = _specialSkillId;
				_setSkillTypeId = 1;
				// Forces the marker opaque and enabled in case a blink step or the alpha tween
				// left it otherwise.
				_SpSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				_SpSkill.GetComponent<Image>().enabled = true;
				_SpSkill.SetActive(true);
				_ActiveSkillBg1.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_A_POISION;
				_ActiveSkillBg2.GetComponent<RectTransform>().localPosition = BattleConstants.ACTIVE_SKILL_B_POISION;
			}
			else
			{
				_setSkillId = "0";
				_setSkillTypeId = 0;
				_SpSkill.SetActive(false);
			}
		}
	}
}
