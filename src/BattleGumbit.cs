using System.Collections.Generic;
using UnityEngine;
using Entity;
using ActiveSkillInfo = Entity.UnitEntity.ActiveSkillInfo;
using SkillEffectInfo = Entity.UnitEntity.SkillEffectInfo;

/// <summary>
/// The gambits that choose an auto-fighting unit's or a monster's action. A gambit is the lines of
/// the battle's gambit list with its id, tried in list order: the first line whose condition
/// (GumbitStateType) holds and whose action (GumbitActionType) the unit can take gives the action
/// and the target order (GumbitTarget).
/// </summary>
public static class BattleGumbit {

	/// <summary>
	/// spSkillId, activeSkillIdA and activeSkillIdB are the skills ready to use, "0" for none.
	/// Without a matching line the unit attacks the first enemy.
	/// </summary>
	public static UserBattleDto.GumbitInfo GetActionType(string gambitId, List<UserBattleDto.GumbitInfo> gumbitList, int hp, int maxHp, int turn,
		List<SkillEffectInfo> effectList, string spSkillId, string activeSkillIdA, string activeSkillIdB){

		List<int> readyList = new List<int>();
		readyList.Add((int)GumbitActionType.ATTACK);
		if(activeSkillIdA != "0" || activeSkillIdB != "0"){
			readyList.Add((int)GumbitActionType.ACTIVE_SKILL);
		}
		if(spSkillId != "0"){
			readyList.Add((int)GumbitActionType.SP_SKILL);
		}

		foreach(UserBattleDto.GumbitInfo line in gumbitList){
			if(line.gambit_id != gambitId || !IsMatch(line, hp, maxHp, turn, effectList)){
				continue;
			}
			int actionType = line.actionType;
			if(actionType == (int)GumbitActionType.RANDOM){
				actionType = readyList[Random.Range(0, readyList.Count)];
			}
			if(actionType == (int)GumbitActionType.NONE || readyList.Contains(actionType)){
				UserBattleDto.GumbitInfo action = new UserBattleDto.GumbitInfo();
				action.actionType = actionType;
				action.target_pattern_id = line.target_pattern_id;
				action.skill_pattern_list = line.skill_pattern_list;
				return action;
			}
		}

		UserBattleDto.GumbitInfo attack = new UserBattleDto.GumbitInfo();
		attack.actionType = (int)GumbitActionType.ATTACK;
		attack.target_pattern_id = (int)GumbitTarget.FIRST_POSITION;
		attack.skill_pattern_list = new List<int>();
		return attack;
	}

	/// <summary>
	/// Which active skill to use, SkillType.ACTIVE_SKILL_A (2) or ACTIVE_SKILL_B (3); a null skill
	/// is not ready. The skill pattern list names effect types by preference: the first one that a
	/// ready skill has picks it; with none, skill A if ready.
	/// </summary>
	public static int GetSkillType(List<int> skillPatternList, ActiveSkillInfo skillA, ActiveSkillInfo skillB){
		foreach(int effectTypeId in skillPatternList){
			if(HasEffect(skillA, effectTypeId)){
				return (int)SkillType.ACTIVE_SKILL_A;
			}
			if(HasEffect(skillB, effectTypeId)){
				return (int)SkillType.ACTIVE_SKILL_B;
			}
		}
		return skillA != null ? (int)SkillType.ACTIVE_SKILL_A : (int)SkillType.ACTIVE_SKILL_B;
	}

	/// <summary>
	/// HP holds at or under state_param percent of the maximum, TURN on every state_param-th turn,
	/// STATE_SPEC while the unit has the effect type state_param, STATE while it has any bad
	/// status (4012 to 4018).
	/// </summary>
	static bool IsMatch(UserBattleDto.GumbitInfo line, int hp, int maxHp, int turn, List<SkillEffectInfo> effectList){
		switch(line.state_type_id){
			case (int)GumbitStateType.HP:
				return hp * 100 <= maxHp * line.state_param;
			case (int)GumbitStateType.TURN:
				return 0 < line.state_param && turn % line.state_param == 0;
			case (int)GumbitStateType.STATE_SPEC:
				return effectList.Exists(e => e.effect_type_id == line.state_param);
			case (int)GumbitStateType.STATE:
				return effectList.Exists(e => (int)EffectType.Poison <= e.effect_type_id && e.effect_type_id <= (int)EffectType.Scare);
		}
		return true;
	}

	static bool HasEffect(ActiveSkillInfo skill, int effectTypeId){
		return skill != null && skill.skill_effect_list.Exists(e => e.effect_type_id == effectTypeId);
	}
}
