using UnityEngine;
using SPFX;

/// <summary>
/// The effect anchor of a battle unit or monster: the SPFX effects drawn at its place. The hit
/// effect plays the attacker's attribute, the gear aura the gear level.
/// </summary>
public class BattleEffects : MonoBehaviour {

	[SerializeField]
	private GameObject _FeedInEffect;

	[SerializeField]
	private GameObject _HitEffect;

	[SerializeField]
	private GameObject _CriticalEffect;

	[SerializeField]
	private GameObject _GearEffect;

	/// <summary>
	/// The entrance effect, of a unit (1) or a monster (2).
	/// </summary>
	public void UnitFeedIn(int unitType){
		_FeedInEffect.SetActive(true);
		_FeedInEffect.GetComponent<SPFXInstance>().KickTrigger(unitType);
	}

	public void HitEffect(int attributeId, bool isCritical){
		_HitEffect.GetComponent<SPFXInstance>().KickTrigger(attributeId);
		if(isCritical){
			_CriticalEffect.GetComponent<SPFXInstance>().KickTrigger(attributeId);
		}
	}

	/// <summary>
	/// Shows the hit effects while an action hits, and hides them when it is over.
	/// </summary>
	public void EffectEnable(bool isActive){
		_HitEffect.SetActive(isActive);
		_CriticalEffect.SetActive(isActive);
	}

	public void GearEffectEnable(bool isActive){
		_GearEffect.SetActive(isActive);
	}

	/// <summary>
	/// Starts the gear aura at the level of the gear just burst.
	/// </summary>
	public void GearBurst(){
		_GearEffect.SetActive(true);
		_GearEffect.GetComponent<SPFXInstance>().KickTrigger(SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst);
	}

	/// <summary>
	/// Ends the gear aura once the quest is won.
	/// </summary>
	public void GearEffectBackend(){
		GearEffectEnable(false);
	}
}
