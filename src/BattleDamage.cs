using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using AutoSkillInfo = Entity.UnitEntity.AutoSkillInfo;
using SkillEffectInfo = Entity.UnitEntity.SkillEffectInfo;

/// <summary>
/// The damage and heal number that pops up over a hit unit (Prefab/Battle/BattleDamageUI), and the
/// rates the damage sums read: auto skills, skill effects and attribute affinity, in percent.
/// </summary>
public class BattleDamage : MonoBehaviour {

	/// <summary>
	/// Shows the number in the font of its kind (heal, critical, weak, resist or plain) and removes
	/// the popup a second later.
	/// </summary>
	public void DisplayParam(int param, int hpType, bool isCritical, int attributeRate){
		string font = ResourcesConstants.BATTLE_FONT_DAMAGE_W;
		if(hpType == (int)HpType.RECOVERY){
			font = ResourcesConstants.BATTLE_FONT_DAMAGE_G;
		}else if(isCritical){
			font = ResourcesConstants.BATTLE_FONT_DAMAGE_Y;
		}else if(100 < attributeRate){
			font = ResourcesConstants.BATTLE_FONT_DAMAGE_R;
		}else if(attributeRate < 100){
			font = ResourcesConstants.BATTLE_FONT_DAMAGE_B;
		}
		Text text = GetComponent<Text>();
		text.font = Resources.Load<Font>(font);
		text.text = param.ToString();

		Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(_ => {
			Destroy(gameObject);
		}).AddTo(this);
	}

	/// <summary>
	/// The state_param sum of the auto skills of this effect type that the standing fighters of a
	/// side (BattleConstants.UNIT_TYPE_*) hold and that reach the unit of this id and attribute: a
	/// SELF skill reaches its holder, an attribute-range skill the units of its attribute, any other
	/// single-range skill every unit.
	/// </summary>
	public static int AutoSkillRate(int side, int effectTypeId, string id, int attributeId){
		int rate = 0;
		BattleView view = SingletonMonoBehaviourFast<BattleView>.Instance;
		List<GameObject> members = side == BattleConstants.UNIT_TYPE_PARTY ? view.UnitGroupList() : view.MonsterGroupList();
		foreach(GameObject member in members){
			if(member == null){
				continue;
			}
			string holderId;
			List<AutoSkillInfo> skillList;
			if(side == BattleConstants.UNIT_TYPE_PARTY){
				BattleUnit unit = member.GetComponent<BattleUnit>();
				if(!unit._isBattle || unit.statusInfo.Hp <= 0){
					continue;
				}
				holderId = unit.statusInfo.unitId;
				skillList = unit.statusInfo.autoSkillList;
			}else{
				BattleMonster monster = member.GetComponent<BattleMonster>();
				if(monster.statusInfo.Hp <= 0){
					continue;
				}
				holderId = monster.statusInfo.monsterId;
				skillList = monster.statusInfo.autoSkillList;
			}
			if(skillList == null){
				continue;
			}
			foreach(AutoSkillInfo skill in skillList){
				if(skill.effect_type_id != effectTypeId){
					continue;
				}
				bool reach = false;
				if(skill.target_range_type_id == (int)TargetRangeType.ATTRIBUTE){
					reach = skill.target_id == attributeId;
				}else if(skill.target_range_type_id == (int)TargetRangeType.NORMAL){
					reach = skill.target_id != (int)ActiveSkillEffectType.TARGET_ID.SELF || holderId == id;
				}
				if(reach){
					rate += skill.state_param;
				}
			}
		}
		return rate;
	}

	/// <summary>
	/// The state_param sum of the skill effects of the up type on a unit, less that of the down
	/// type (0 for none).
	/// </summary>
	public static int ActiveSkillRate(List<SkillEffectInfo> effectList, int upEffectTypeId, int downEffectTypeId = 0){
		int rate = 0;
		foreach(SkillEffectInfo effect in effectList){
			if(effect.effect_type_id == upEffectTypeId){
				rate += effect.state_param;
			}else if(downEffectTypeId != 0 && effect.effect_type_id == downEffectTypeId){
				rate -= effect.state_param;
			}
		}
		return rate;
	}

	/// <summary>
	/// Attribute affinity in percent: 120 against the attribute an attribute beats, 80 against the
	/// one that beats it, else 100. Fire beats wind, wind earth, earth water and water fire; light
	/// and dark beat each other; free (9) is even with all. It is the same for either side.
	/// </summary>
	public static int AttributeRate(int attackAttributeId, int defenceAttributeId, int side){
		if(Beats(attackAttributeId, defenceAttributeId)){
			return 120;
		}
		if(Beats(defenceAttributeId, attackAttributeId)){
			return 80;
		}
		return 100;
	}

	static bool Beats(int attributeId, int otherAttributeId){
		switch(attributeId){
			case 1: return otherAttributeId == 4;
			case 4: return otherAttributeId == 3;
			case 3: return otherAttributeId == 2;
			case 2: return otherAttributeId == 1;
			case 5: return otherAttributeId == 6;
			case 6: return otherAttributeId == 5;
		}
		return false;
	}
}
