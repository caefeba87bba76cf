/*
 * Shakes the battle screen by setting up and restarting a uTweenShake component on up to five
 * layered GameObjects. Play picks a shake limit from its size argument and applies it to each
 * layer. Stronger shakes also reach the battle and command views. For size 4, Play chains a
 * second, stronger call one second later through a UniRx timer.
 */
using System;
using UniRx;
using UnityEngine;

public class BattleShake : SingletonMonoBehaviourFast<BattleShake>
{
	/// <summary>
	/// BattleMonster's names for the Play sizes of its hits on the party.
	/// </summary>
	public enum SIDE_TYPE { ENEMY = 1, ENEMY_ACTIVE_SKILL = 2, ENEMY_SP_SKIL = 3 }

	[SerializeField]
	private GameObject _Background;
	[SerializeField]
	private GameObject _UnitGroup;
	[SerializeField]
	private GameObject _MonsterGroup;
	[SerializeField]
	private GameObject _BattleView;
	[SerializeField]
	private GameObject _BattleCommondView;
	/// <summary>
	/// Sizes 1–3 are single shakes of growing strength, and size 4 is a two-phase shake in which
	/// first selects the weaker opening phase. time becomes the duration only for size 4, so other
	/// sizes keep whatever duration each component already has.
	/// </summary>
	public void Play(int size, float time = 0.2f, bool first = true)
	{
		// A size outside 1–4 leaves the limit at zero.
		UnityEngine.Vector3 vector = default(UnityEngine.Vector3);
		switch (size)
		{
		case 1:
			vector = new UnityEngine.Vector3(15f, 20f, 101f);
			break;
		case 2:
			vector = new UnityEngine.Vector3(30f, 50f, 101f);
			break;
		case 3:
			vector = new UnityEngine.Vector3(45f, 100f, 101f);
			break;
		case 4:
			vector = new UnityEngine.Vector3(45f, 100f, 101f);
			// Example: Play(4) uses (15, 30, 101) for 0.2 s, and the timed follow-up Play(4, 0.5f,
			// false) uses (45, 100, 101) for 0.5 s.
			if (first)
			{
				vector = new UnityEngine.Vector3(15f, 30f, 101f);
			}
			break;
		}
		this._Background.GetComponent<uTools.uTweenShake>().limitSize = vector;
		if (size == 4)
		{
			this._Background.GetComponent<uTools.uTweenShake>().duration = time;
		}
		this._Background.GetComponent<uTools.uTweenShake>().ResetToBeginning();
		this._Background.GetComponent<uTools.uTweenShake>().Play(true);
		if (this._UnitGroup != null)
		{
			this._UnitGroup.GetComponent<uTools.uTweenShake>().limitSize = vector;
			if (size == 4)
			{
				this._UnitGroup.GetComponent<uTools.uTweenShake>().duration = time;
			}
			this._UnitGroup.GetComponent<uTools.uTweenShake>().ResetToBeginning();
			this._UnitGroup.GetComponent<uTools.uTweenShake>().Play(true);
		}
		if (this._MonsterGroup != null)
		{
			this._MonsterGroup.GetComponent<uTools.uTweenShake>().limitSize = vector;
			if (size == 4)
			{
				this._MonsterGroup.GetComponent<uTools.uTweenShake>().duration = time;
			}
			this._MonsterGroup.GetComponent<uTools.uTweenShake>().ResetToBeginning();
			this._MonsterGroup.GetComponent<uTools.uTweenShake>().Play(true);
		}
		// Only size 3 and the second size-4 phase also shake the battle and command views.
		if (size == 3 || (size == 4 && !first))
		{
			if (this._BattleCommondView != null)
			{
				this._BattleView.GetComponent<uTools.uTweenShake>().limitSize = vector;
				this._BattleCommondView.GetComponent<uTools.uTweenShake>().limitSize = vector;
				if (size == 4)
				{
					this._BattleView.GetComponent<uTools.uTweenShake>().duration = time;
					this._BattleCommondView.GetComponent<uTools.uTweenShake>().duration = time;
				}
				this._BattleView.GetComponent<uTools.uTweenShake>().ResetToBeginning();
				this._BattleCommondView.GetComponent<uTools.uTweenShake>().ResetToBeginning();
				this._BattleView.GetComponent<uTools.uTweenShake>().Play(true);
				this._BattleCommondView.GetComponent<uTools.uTweenShake>().Play(true);
			}
		}
		if (size == 4 && first)
		{
			// AddTo drops the follow-up if this component is destroyed first, and first = false
			// ends the chain after one repeat.
			Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(delegate(long _)
			{
				this.Play(4, 0.5f, false);
			}).AddTo(this);
		}
	}
}
