/*
 * Runs a fifteen-step scripted battle tutorial as a state machine kept in _tutorialStatus.
 * SetTutorial enters a step: text steps show an explanation image over a blurred full-screen tap
 * area, while button steps wrap a target button in a Spine highlight circle. OnNext finishes the
 * current step by triggering the matching battle action on BattleCommondView, BattleView or the
 * first unit, and usually enters the next step directly. Attack steps end without calling
 * SetTutorial, so the step after them must be started from outside. The circle helpers share
 * _circleObject between them.
 */
using Spine;
using Spine.Unity;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

public class BattleTutorialView : SingletonMonoBehaviourFast<BattleTutorialView>
{
	[SerializeField]
	private GameObject _TutorialColider;
	[SerializeField]
	private GameObject _CommentFrame;
	[SerializeField]
	private GameObject _AttackButton;
	[SerializeField]
	private GameObject _AttributeImage;
	[SerializeField]
	private GameObject _AttributeForcus;
	[SerializeField]
	private GameObject _TargetButton;
	[SerializeField]
	private GameObject _SkillButton;
	[SerializeField]
	private GameObject _GearButton;
	[SerializeField]
	private GameObject _BurstButton;
	[SerializeField]
	private GameObject _LimitButton;
	/// <summary>
	/// Public flags raised at steps 4, 7, 14, 10 and 11, and nothing here clears them.
	/// </summary>
	public bool _isTarget;
	public bool _isActiveSkill;
	public bool _isSpcialSkill;
	public bool _isGearReady;
	public bool _isGearBurst;
	/// <summary>
	/// Current step, from 1 to 15, which OnNext branches on.
	/// </summary>
	private int _tutorialStatus;
	private GameObject _circleObject;
	public void SetTutorial(int statusNo)
	{
		this._tutorialStatus = statusNo;
		// Stays empty for button steps, which skip the explanation frame below.
		string text = string.Empty;
		switch (statusNo)
		{
		case 1:
			text = "MainTexture/Tutorial/battle_tutorial_1_1";
			break;
		case 2:
			this.SetInCircle(this._AttackButton);
			break;
		case 3:
			text = "MainTexture/Tutorial/battle_tutorial_1_2";
			this._AttributeImage.SetActive(true);
			this.SetInCircle(this._AttributeForcus);
			break;
		case 4:
			this.SetInCircle(this._TargetButton);
			this._isTarget = true;
			break;
		case 5:
			this.SetInCircle(this._AttackButton);
			break;
		case 6:
			text = "MainTexture/Tutorial/battle_tutorial_1_3";
			break;
		case 7:
			SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList()[0].GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().SetWaitActiveSkill1(0);
			this.SetInCircle(this._SkillButton);
			this._isActiveSkill = true;
			break;
		case 8:
			this.SetInCircle(this._AttackButton);
			break;
		case 9:
			text = "MainTexture/Tutorial/battle_tutorial_2_1";
			break;
		case 10:
			this.SetInCircle(this._GearButton);
			this._isGearReady = true;
			break;
		case 11:
			this.SetInCircle(this._BurstButton);
			this._isGearBurst = true;
			break;
		case 12:
			this.SetInCircle(this._AttackButton);
			break;
		case 13:
			text = "MainTexture/Tutorial/battle_tutorial_2_2";
			break;
		case 14:
			this.SetInCircle(this._LimitButton);
			this._isSpcialSkill = true;
			break;
		case 15:
			this.SetInCircle(this._AttackButton);
			break;
		}
		// Text steps enable both the blurred overlay and its Button, so the overlay takes the next
		// tap.
		if (text != string.Empty)
		{
			this._CommentFrame.GetComponent<RawImage>().texture = (Resources.Load(text) as Texture2D);
			this._CommentFrame.SetActive(true);
			this._TutorialColider.GetComponent<RawImage>().material = (Resources.Load("Material/BattlePauseBlur") as Material);
			this._TutorialColider.GetComponent<Button>().enabled = true;
			this._TutorialColider.SetActive(true);
		}
	}
	public void OnNext()
	{
		// The blur is removed on every tap, whatever the step.
		this._TutorialColider.GetComponent<RawImage>().material = null;
		switch (this._tutorialStatus)
		{
		// Text steps (1, 3, 6, 9, 13) play the tap sound, hide the frame and disable the overlay
		// button before moving on.
		case 1:
			SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
			this._CommentFrame.SetActive(false);
			this._TutorialColider.GetComponent<Button>().enabled = false;
			this.SetTutorial(2);
			break;
		// Attack steps (2, 5, 8, 12, 15) close the circle and trigger the attack, and they do not
		// advance _tutorialStatus.
		case 2:
			this.SetOutCircle(this._AttackButton);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnAttack();
			break;
		case 3:
			SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
			this._AttributeImage.SetActive(false);
			this._AttributeForcus.SetActive(false);
			this._CommentFrame.SetActive(false);
			this._TutorialColider.GetComponent<Button>().enabled = false;
			this.SetTutorial(4);
			break;
		case 4:
			// Steps 4, 7, 10, 11 and 14 hide the highlighted button at once instead of playing the
			// out animation, then perform its action and enter the next step.
			this._TargetButton.SetActive(false);
			SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList()[0].GetComponent<BattleMonster>().OnTarget();
			this.SetTutorial(5);
			break;
		case 5:
			this._TutorialColider.SetActive(false);
			this.SetOutCircle(this._AttackButton);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnAttack();
			break;
		case 6:
			SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
			this._CommentFrame.SetActive(false);
			this._TutorialColider.GetComponent<Button>().enabled = false;
			this.SetTutorial(7);
			break;
		case 7:
			this._SkillButton.SetActive(false);
			SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList()[0].GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().OnActiveSkill1Button();
			this.SetTutorial(8);
			break;
		case 8:
			this._TutorialColider.SetActive(false);
			this.SetOutCircle(this._AttackButton);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnAttack();
			break;
		case 9:
			SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
			this._CommentFrame.SetActive(false);
			this._TutorialColider.GetComponent<Button>().enabled = false;
			// Gear charge is fed 300 minus the current _gearCharge, then 300 twice at 0.3 s
			// intervals. Step 10 begins about 0.9 s after the tap, and AddTo drops the pending
			// timers if this component is destroyed.
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge(300 - SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearCharge);
			Observable.Timer(TimeSpan.FromSeconds(0.3)).Subscribe(delegate(long _)
			{
				SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge(300);
				Observable.Timer(TimeSpan.FromSeconds(0.3)).Subscribe(delegate(long __)
				{
					SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge(300);
					Observable.Timer(TimeSpan.FromSeconds(0.3)).Subscribe(delegate(long ___)
					{
						this.SetTutorial(10);
					}).AddTo(this);
				}).AddTo(this);
			}).AddTo(this);
			break;
		case 10:
			this._GearButton.SetActive(false);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnGearReady();
			this.SetTutorial(11);
			break;
		case 11:
			this._BurstButton.SetActive(false);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnGearBurst();
			this.SetTutorial(12);
			break;
		case 12:
			this._TutorialColider.SetActive(false);
			this.SetOutCircle(this._AttackButton);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnAttack();
			break;
		case 13:
			SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
			this._CommentFrame.SetActive(false);
			this._TutorialColider.GetComponent<Button>().enabled = false;
			SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList()[0].GetComponent<BattleUnit>().UpdateSp(800);
			this.SetTutorial(14);
			break;
		case 14:
			this._LimitButton.SetActive(false);
			SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList()[0].GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().OnSpecialSkillButton();
			this.SetTutorial(15);
			break;
		case 15:
			this._TutorialColider.SetActive(false);
			this.SetOutCircle(this._AttackButton);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnAttack();
			break;
		}
	}
	/// <summary>
	/// startingAnimation is set before activation, and "in" is also played directly on track 0,
	/// with CircleLoop subscribed to run when it completes.
	/// </summary>
	private void SetInCircle(GameObject circleObject)
	{
		this._circleObject = circleObject;
		SkeletonGraphic skeletonGraphic = this._circleObject.GetComponent<SkeletonGraphic>();
		skeletonGraphic.startingLoop = false;
		skeletonGraphic.startingAnimation = "in";
		this._circleObject.SetActive(true);
		skeletonGraphic.AnimationState.Complete += new AnimationState.TrackEntryDelegate(this.CircleLoop);
		skeletonGraphic.AnimationState.SetAnimation(0, "in", false);
	}
	/// <summary>
	/// Unsubscribes itself so it runs once per SetInCircle, then switches track 0 to the looping
	/// animation. Removal works with a new delegate instance because delegate equality compares
	/// target and method.
	/// </summary>
	public void CircleLoop(TrackEntry trackEntry)
	{
		SkeletonGraphic skeletonGraphic = this._circleObject.GetComponent<SkeletonGraphic>();
		skeletonGraphic.AnimationState.Complete -= new AnimationState.TrackEntryDelegate(this.CircleLoop);
		skeletonGraphic.AnimationState.SetAnimation(0, "loop", true);
	}
	/// <summary>
	/// Works on the _circleObject stored by the last SetInCircle. Its Button is disabled so the
	/// circle ignores taps while closing. The loop is stopped and cleared before "out" plays, and
	/// CircleOut runs when it completes.
	/// </summary>
	private void SetOutCircle(GameObject circleObject)
	{
		this._circleObject.GetComponent<Button>().enabled = false;
		SkeletonGraphic skeletonGraphic = this._circleObject.GetComponent<SkeletonGraphic>();
		skeletonGraphic.AnimationState.SetAnimation(0, "loop", false);
		skeletonGraphic.AnimationState.ClearTrack(0);
		skeletonGraphic.AnimationState.Complete += new AnimationState.TrackEntryDelegate(this.CircleOut);
		skeletonGraphic.AnimationState.SetAnimation(0, "out", false);
	}
	/// <summary>
	/// Re-enables the Button after hiding, so the same object, such as the attack button, can be
	/// highlighted again at a later step.
	/// </summary>
	public void CircleOut(TrackEntry trackEntry)
	{
		SkeletonGraphic skeletonGraphic = this._circleObject.GetComponent<SkeletonGraphic>();
		skeletonGraphic.AnimationState.Complete -= new AnimationState.TrackEntryDelegate(this.CircleOut);
		this._circleObject.SetActive(false);
		this._circleObject.GetComponent<Button>().enabled = true;
	}
}
