/*
 * Builds and tears down a battle status menu in Unity UI: Init fills _StatusGroup with one
 * BattleStatusPanel per character and per monster, each group headed by a title panel, and shows
 * the stage title and name. SetStatusInfo later gets a panel's type code and name, finds the
 * matching BattleView object and writes a rich-text summary into _StatusDesc. That summary
 * combines the unit's own effectList, formatted by ActiveSkillStatus, with rates from
 * BattleDamage.AutoSkillRate, formatted by AutoSkillStatus. UnSelect clears the selection on every
 * other panel. OnClose hides the menu and destroys every panel, so Init must run again before the
 * next use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton view whose three serialized fields must be wired in the inspector; every public method
/// here dereferences them without checks.
/// </summary>
public class BattleMenuView : SingletonMonoBehaviourFast<BattleMenuView>{
    /// <summary>
    /// Parent transform for all generated panels; panel child names double as the ids that
    /// SetStatusInfo and UnSelect receive.
    /// </summary>
    [SerializeField] private GameObject _StatusGroup; //ステータスグループ
    /// <summary>
    /// Text component target for the description built by SetStatusInfo; OnClose empties it.
    /// </summary>
    [SerializeField] private GameObject _StatusDesc; //ステータス詳細
    [SerializeField] private GameObject _QuestName;

    /// <summary>
    /// Adds panels on top of whatever children _StatusGroup already has; only OnClose removes them,
    /// so calling Init twice without OnClose in between leaves two sets of panels.
    /// </summary>
    public void Init(){
        // Shown as "stage_title/stage_name" from the shared battle info; OnClose does not clear
        // this text.
        _QuestName.GetComponent<UnityEngine.UI.Text>().text=Entity.ApiCommonDto.userBattleInfo.view_info.stage_title+"/"+Entity.ApiCommonDto.userBattleInfo.view_info.stage_name;

        // Counter that becomes each unit and monster panel's name; it keeps counting from the
        // characters into the monsters, so the two groups never share a name.
        int num=0; //ユニークid
        string name=string.Empty;
        int attributeId=1;
        //キャラクターステータス表示
        GameObject obj; //ステータスパネル
        // Title panel for the character group; it is not renamed, so it keeps Unity's clone name
        // and never matches a numeric id.
        obj = (GameObject)Instantiate(Resources.Load ("Prefab/Battle/BattleStatusPanel"));
        obj.transform.SetParent(_StatusGroup.transform,false);
        obj.GetComponent<BattleStatusPanel>().SetTitle("キャラクター");
        // UnitGroupList order fixes panel names: the first element becomes "0", the next "1", and
        // so on, and SetStatusInfo indexes UnitGroupList with those same numbers.
        foreach(GameObject element in SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList()){
            //ステータスパネル
            obj = (GameObject)Instantiate(Resources.Load ("Prefab/Battle/BattleStatusPanel"));
            obj.transform.SetParent(_StatusGroup.transform,false);
            obj.name=""+num;
            // Name and attribute come from battle_unit_list indexed by the unit's
            // statusInfo.jsonKey, not by the loop position.
            name=Entity.ApiCommonDto.userBattleInfo.battle_unit_list[element.GetComponent<BattleUnit>().statusInfo.jsonKey].unit_name;
            attributeId=Entity.ApiCommonDto.userBattleInfo.battle_unit_list[element.GetComponent<BattleUnit>().statusInfo.jsonKey].attribute_id;
            //先頭キャラのみ選択状態
            if(num==0){
                obj.GetComponent<BattleStatusPanel>().SetName(1,name,attributeId,true);
            }else{
                obj.GetComponent<BattleStatusPanel>().SetName(1,name,attributeId,false);
            }
            num+=1;
        }
        //モンスターステータス表示
        //ステータスパネル
        obj = (GameObject)Instantiate(Resources.Load ("Prefab/Battle/BattleStatusPanel"));
        obj.transform.SetParent(_StatusGroup.transform,false);
        obj.GetComponent<BattleStatusPanel>().SetTitle("モンスター");
        // With three characters, the monsters here are named "3", "4", "5", which SetStatusInfo
        // turns back into MonsterGroupList indexes 0, 1, 2.
        foreach(GameObject element in SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList()){
            //ステータスパネル
            obj = (GameObject)Instantiate(Resources.Load ("Prefab/Battle/BattleStatusPanel"));
            obj.transform.SetParent(_StatusGroup.transform,false);
            obj.name=""+num;
            // Monster data is looked up in battle_wave_info at BattleView._battleStep, then in
            // monster_list by the monster's jsonKey; the same lookup is repeated in SetStatusInfo,
            // so both read the same entry while _battleStep is unchanged.
            name=Entity.ApiCommonDto.userBattleInfo.battle_wave_info[SingletonMonoBehaviourFast<BattleView>.Instance._battleStep].monster_list[element.GetComponent<BattleMonster>().statusInfo.jsonKey].monster_name;
            attributeId=Entity.ApiCommonDto.userBattleInfo.battle_wave_info[SingletonMonoBehaviourFast<BattleView>.Instance._battleStep].monster_list[element.GetComponent<BattleMonster>().statusInfo.jsonKey].attribute_id;
            // Monster panels pass type 2 and never start selected.
            obj.GetComponent<BattleStatusPanel>().SetName(2,name,attributeId,false);
            num+=1;
        }
    }

    /// <summary>
    /// unitId is a panel name as set in Init; int.Parse throws FormatException on a non-numeric
    /// string such as a title panel's clone name, and any other type code leaves desc empty, which
    /// blanks the text.
    /// </summary>
    public void SetStatusInfo(int unitTypeId,string unitId){
        string desc=string.Empty;

        if(unitTypeId==1){
        // Character panel names equal UnitGroupList indexes directly, so "0" selects the first
        // character.
        var element=SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList()[int.Parse(unitId)];

        BattleUnit.StatusInfo statusInfo=element.GetComponent<BattleUnit>().statusInfo;

        // Header in a larger rich-text size: name followed by attribute_name in parentheses, then
        // a blank line.
        desc="<size=43>"+Entity.ApiCommonDto.userBattleInfo.battle_unit_list[element.GetComponent<BattleUnit>().statusInfo.jsonKey].unit_name+"("+Entity.ApiCommonDto.userBattleInfo.battle_unit_list[element.GetComponent<BattleUnit>().statusInfo.jsonKey].attribute_name+")"+"</size>\n\n";
        // Character stats are shown as real values; the monster branch hides the same three
        // fields.
        desc+="<size=35>HP："+statusInfo.Hp+" ATK："+statusInfo.Atk+" SPD："+statusInfo.spdName+"</size>\n\n";

        // The limit skill block shows exactly one skill, from spSkillInfo.
        desc+="■リミットスキル\n";
        //リミットスキル
        desc+="["+statusInfo.spSkillInfo.skill_name+"]\n"+statusInfo.spSkillInfo.description+"\n\n";

        desc+="■バトルスキル\n";
        //アクティブスキル
        foreach (Entity.UnitEntity.ActiveSkillInfo info in statusInfo.activeSkillList){
            desc+="["+info.skill_name+"]\n"+info.description+"\n";
        }
        desc+="\n────────────────────\n";

        //現在選択状態を表示
        desc+="■バトルスキル効果 [バフ]\n";
        // Code 2 lists buff effects currently on this unit, read from its effectList.
        string abStatus=ActiveSkillStatus(statusInfo.effectList,2);
        if(abStatus!=string.Empty){
            desc+=abStatus+"\n";
        }else{
            desc+="・なし\n\n";
        }
        desc+="■バトルスキル効果 [デバフ]\n";
        // Code 3 lists the debuff effects from the same list.
        string acStatus=ActiveSkillStatus(statusInfo.effectList,3);
        if(acStatus!=string.Empty){
            desc+=acStatus+"\n";
        }else{
            desc+="・なし\n\n";
        }
        // Bad statuses come back as one "/"-joined line with no bullet or newline, so the bullet
        // is added here; e.g. "毒/麻痺" becomes "・毒/麻痺\n", and the extra "\n" after the if gives the
        // same blank line as the other sections.
        desc+="■Bad Status\n";
        string adStatus=ActiveSkillStatus(statusInfo.effectList,1);
        if(adStatus!=string.Empty){
            desc+="・"+adStatus+"\n";
        }else{
            desc+="・なし\n";
        }
        desc+="\n";
         desc+="■サポートスキル効果 [バフ]\n";
        // Support-skill lines come from AutoSkillStatus, which asks BattleDamage for rates by unit
        // id and attribute rather than reading effectList.
        string asbStatus=AutoSkillStatus(statusInfo,2);
        if(asbStatus!=string.Empty){
            desc+=asbStatus+"\n";
        }else{
            desc+="・なし\n\n";
        }
        desc+="■サポートスキル効果 [デバフ]\n";
        string ascStatus=AutoSkillStatus(statusInfo,3);
        if(ascStatus!=string.Empty){
            desc+=ascStatus+"\n";
        }else{
            desc+="・なし\n\n";
        }
        }else if(unitTypeId==2){
            // Monster panel names continue after the characters, so the unit count is subtracted:
            // with 3 characters, panel "4" gives MonsterGroupList index 1.
            var element=SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList()[int.Parse(unitId)-SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList().Count];

            BattleMonster.StatusInfo statusInfo=element.GetComponent<BattleMonster>().statusInfo;

            desc="<size=43>"+Entity.ApiCommonDto.userBattleInfo.battle_wave_info[SingletonMonoBehaviourFast<BattleView>.Instance._battleStep].monster_list[element.GetComponent<BattleMonster>().statusInfo.jsonKey].monster_name+"</size>\n\n";
            // For monsters HP, ATK and SPD are always printed as "?????" rather than read from
            // statusInfo.
            desc+="<size=35>HP："+"?????"+" ATK："+"?????"+" SPD："+"?????"+"</size>\n\n";

            // The monster view has no limit-skill or battle-skill list; it goes straight from the
            // header to the effect sections.
            desc+="────────────────────\n";
            //現在選択状態を表示
            desc+="■バトルスキル効果 [バフ]\n";
            string abStatus=ActiveSkillStatus(statusInfo.effectList,2);
            if(abStatus!=string.Empty){
                desc+=abStatus+"\n";
            }else{
                desc+="・なし\n\n";
            }
            desc+="■バトルスキル効果 [デバフ]\n";
            string acStatus=ActiveSkillStatus(statusInfo.effectList,3);
            if(acStatus!=string.Empty){
                desc+=acStatus+"\n";
            }else{
                desc+="・なし\n\n";
            }
            desc+="■Bad Status\n";
            // Same "/"-joined bad status line as for characters, with the bullet added here.
            string adStatus=ActiveSkillStatus(statusInfo.effectList,1);
            if(adStatus!=string.Empty){
                desc+="・"+adStatus+"\n";
            }else{
                desc+="・なし\n";
            }
            desc+="\n";
            desc+="■サポートスキル効果 [バフ]\n";
            // Picks the BattleMonster overload, which looks rates up by monsterId.
            string asbStatus=AutoSkillStatus(statusInfo,2);
            if(asbStatus!=string.Empty){
                desc+=asbStatus+"\n";
            }else{
                desc+="・なし\n\n";
            }
            desc+="■サポートスキル効果 [デバフ]\n";
            string ascStatus=AutoSkillStatus(statusInfo,3);
            if(ascStatus!=string.Empty){
                desc+=ascStatus+"\n";
            }else{
                desc+="・なし\n\n";
            }
        }

        // The whole description replaces the previous text in one assignment.
        _StatusDesc.GetComponent<UnityEngine.UI.Text>().text=desc;
    }

    //サポートスキルステータス
    private string AutoSkillStatus(BattleUnit.StatusInfo statusInfo,int StatusTypeId ){ //効果種別ID 2:バフ 3：デバフ
        string desc=string.Empty;
        int param=0;

        //[バフ]
        if(StatusTypeId==2){
            // Each rate is shown only when it is greater than zero, so zero or negative results
            // leave no line; e.g. 15 for ATK and 0 for everything else gives just "・ATK15%アップ\n".
            param=BattleDamage.AutoSkillRate(1,3001,statusInfo.unitId,statusInfo.attributeId); //ATK　アップ
            if(0<param){
                // The line order is fixed by this sequence of calls, not by the order in which
                // effects were gained.
                desc+=string.Format("・ATK{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3002,statusInfo.unitId,statusInfo.attributeId); //DEF アップ
            if(0<param){
                desc+=string.Format("・DEF{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3004,statusInfo.unitId,statusInfo.attributeId); //SPD アップ
            if(0<param){
                desc+=string.Format("・SPD{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3005,statusInfo.unitId,statusInfo.attributeId); //クリティカル率アップ
            if(0<param){
                desc+=string.Format("・クリティカル率{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3006,statusInfo.unitId,statusInfo.attributeId); //属性効果アップ
            if(0<param){
                desc+=string.Format("・属性効果{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3007,statusInfo.unitId,statusInfo.attributeId); //弱体成功率アップ
            if(0<param){
                desc+=string.Format("・弱体成功率{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3008,statusInfo.unitId,statusInfo.attributeId); //弱体耐性アップ
            if(0<param){
                desc+=string.Format("・弱体耐性{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3009,statusInfo.unitId,statusInfo.attributeId); //スキルダメージ
            if(0<param){
                desc+=string.Format("・スキルダメージ{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3010,statusInfo.unitId,statusInfo.attributeId); //リミットダメージ
            if(0<param){
                desc+=string.Format("・リミットダメージ{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3011,statusInfo.unitId,statusInfo.attributeId); //クリティカルダメージ
            if(0<param){
                desc+=string.Format("・クリティカルダメージ{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3014,statusInfo.unitId,statusInfo.attributeId); //回避率
            if(0<param){
                desc+=string.Format("・回避率{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3015,statusInfo.unitId,statusInfo.attributeId); //毒耐性
            if(0<param){
                desc+=string.Format("・毒耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3016,statusInfo.unitId,statusInfo.attributeId); //出血耐性
            if(0<param){
                desc+=string.Format("・出血耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3017,statusInfo.unitId,statusInfo.attributeId); //麻痺耐性
            if(0<param){
                desc+=string.Format("・麻痺耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3018,statusInfo.unitId,statusInfo.attributeId); //睡眠耐性
            if(0<param){
                desc+=string.Format("・睡眠耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3019,statusInfo.unitId,statusInfo.attributeId); //暗闇耐性
            if(0<param){
                desc+=string.Format("・暗闇耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3020,statusInfo.unitId,statusInfo.attributeId); //沈黙耐性
            if(0<param){
                desc+=string.Format("・沈黙耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3021,statusInfo.unitId,statusInfo.attributeId); //恐怖耐性
            if(0<param){
                desc+=string.Format("・恐怖耐性{0}%アップ\n",param);
            }
            // Damage cut puts the number first, as "・10%ダメージカット", unlike the other lines.
            param=BattleDamage.AutoSkillRate(1,3022,statusInfo.unitId,statusInfo.attributeId); //ダメージカット
            if(0<param){
                desc+=string.Format("・{0}%ダメージカット\n",param);
            }
        }else if(StatusTypeId==3){
            //[デバフ]
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4001,statusInfo.unitId,statusInfo.attributeId); //ATK　ダウン
            if(0<param){
                desc+=string.Format("・ATK{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4002,statusInfo.unitId,statusInfo.attributeId); //DEF ダウン
            if(0<param){
                desc+=string.Format("・DEF{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4003,statusInfo.unitId,statusInfo.attributeId); //SPD ダウン
            if(0<param){
                desc+=string.Format("・SPD{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4004,statusInfo.unitId,statusInfo.attributeId); //クリティカル率ダウン
            if(0<param){
                desc+=string.Format("・クリティカル率{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4005,statusInfo.unitId,statusInfo.attributeId); //属性効果ダウン
            if(0<param){
                desc+=string.Format("・属性効果{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4006,statusInfo.unitId,statusInfo.attributeId); //弱体耐性ダウン
            if(0<param){
                desc+=string.Format("・弱体耐性{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4007,statusInfo.unitId,statusInfo.attributeId); //スキルダメージダウン
            if(0<param){
                desc+=string.Format("・スキルダメージ{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4008,statusInfo.unitId,statusInfo.attributeId); //リミットダメージダウン
            if(0<param){
                desc+=string.Format("・リミットダメージ{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4009,statusInfo.unitId,statusInfo.attributeId); //クリティカルダメージダウン
            if(0<param){
                desc+=string.Format("・クリティカルダメージ{0}%ダウン\n",param);
            }
        }
        // The result is either empty or a series of "・…\n" lines; SetStatusInfo uses the empty
        // string to choose "・なし".
        return desc;
    }

    //サポートスキルステータス
    private string AutoSkillStatus(BattleMonster.StatusInfo statusInfo,int StatusTypeId ){ //効果種別ID 2:バフ 3：デバフ
        string desc=string.Empty;
        int param=0;

        //[バフ]
        if(StatusTypeId==2){
            // Buff lookup with first argument 1, keyed by the monster's id and attribute.
            param=BattleDamage.AutoSkillRate(1,3001,statusInfo.monsterId,statusInfo.attributeId); //ATK　アップ
            if(0<param){
                desc+=string.Format("・ATK{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3002,statusInfo.monsterId,statusInfo.attributeId); //DEF アップ
            if(0<param){
                desc+=string.Format("・DEF{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3004,statusInfo.monsterId,statusInfo.attributeId); //SPD アップ
            if(0<param){
                desc+=string.Format("・SPD{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3005,statusInfo.monsterId,statusInfo.attributeId); //クリティカル率アップ
            if(0<param){
                desc+=string.Format("・クリティカル率{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3006,statusInfo.monsterId,statusInfo.attributeId); //属性効果アップ
            if(0<param){
                desc+=string.Format("・属性効果{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3007,statusInfo.monsterId,statusInfo.attributeId); //弱体成功率アップ
            if(0<param){
                desc+=string.Format("・弱体成功率{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3008,statusInfo.monsterId,statusInfo.attributeId); //弱体耐性アップ
            if(0<param){
                desc+=string.Format("・弱体耐性{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3009,statusInfo.monsterId,statusInfo.attributeId); //スキルダメージ
            if(0<param){
                desc+=string.Format("・スキルダメージ{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3010,statusInfo.monsterId,statusInfo.attributeId); //リミットダメージ
            if(0<param){
                desc+=string.Format("・リミットダメージ{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3011,statusInfo.monsterId,statusInfo.attributeId); //クリティカルダメージ
            if(0<param){
                desc+=string.Format("・クリティカルダメージ{0}%アップ\n",param);
            }

            param=BattleDamage.AutoSkillRate(1,3014,statusInfo.monsterId,statusInfo.attributeId); //回避率
            if(0<param){
                desc+=string.Format("・回避率{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3015,statusInfo.monsterId,statusInfo.attributeId); //毒耐性
            if(0<param){
                desc+=string.Format("・毒耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3016,statusInfo.monsterId,statusInfo.attributeId); //出血耐性
            if(0<param){
                desc+=string.Format("・出血耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3017,statusInfo.monsterId,statusInfo.attributeId); //麻痺耐性
            if(0<param){
                desc+=string.Format("・麻痺耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3018,statusInfo.monsterId,statusInfo.attributeId); //睡眠耐性
            if(0<param){
                desc+=string.Format("・睡眠耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3019,statusInfo.monsterId,statusInfo.attributeId); //暗闇耐性
            if(0<param){
                desc+=string.Format("・暗闇耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3020,statusInfo.monsterId,statusInfo.attributeId); //沈黙耐性
            if(0<param){
                desc+=string.Format("・沈黙耐性{0}%アップ\n",param);
            }
            param=BattleDamage.AutoSkillRate(1,3021,statusInfo.monsterId,statusInfo.attributeId); //恐怖耐性
            if(0<param){
                desc+=string.Format("・恐怖耐性{0}%アップ\n",param);
            }
            // The damage-cut line is built the same way as in the unit overload, with the
            // percentage first.
            param=BattleDamage.AutoSkillRate(1,3022,statusInfo.monsterId,statusInfo.attributeId); //ダメージカット
            if(0<param){
                desc+=string.Format("・{0}%ダメージカット\n",param);
            }
        }else if(StatusTypeId==3){
            //[デバフ]
            param=0;
            // Debug lookups use first argument 2, each reset to zero first as in the unit
            // overload.
            param+=BattleDamage.AutoSkillRate(2,4001,statusInfo.monsterId,statusInfo.attributeId); //ATK　ダウン
            if(0<param){
                desc+=string.Format("・ATK{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4002,statusInfo.monsterId,statusInfo.attributeId); //DEF ダウン
            if(0<param){
                desc+=string.Format("・DEF{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4003,statusInfo.monsterId,statusInfo.attributeId); //SPD ダウン
            if(0<param){
                desc+=string.Format("・SPD{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4004,statusInfo.monsterId,statusInfo.attributeId); //クリティカル率ダウン
            if(0<param){
                desc+=string.Format("・クリティカル率{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4005,statusInfo.monsterId,statusInfo.attributeId); //属性効果ダウン
            if(0<param){
                desc+=string.Format("・属性効果{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4006,statusInfo.monsterId,statusInfo.attributeId); //弱体耐性ダウン
            if(0<param){
                desc+=string.Format("・弱体耐性{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4007,statusInfo.monsterId,statusInfo.attributeId); //スキルダメージダウン
            if(0<param){
                desc+=string.Format("・スキルダメージ{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4008,statusInfo.monsterId,statusInfo.attributeId); //リミットダメージダウン
            if(0<param){
                desc+=string.Format("・リミットダメージ{0}%ダウン\n",param);
            }
            param=0;
            param+=BattleDamage.AutoSkillRate(2,4009,statusInfo.monsterId,statusInfo.attributeId); //クリティカルダメージダウン
            if(0<param){
                desc+=string.Format("・クリティカルダメージ{0}%ダウン\n",param);
            }
        }
        // Empty when no rate is positive or the type code is neither 2 nor 3.
        return desc;
    }

    //スキルステータス
    private string ActiveSkillStatus(List<Entity.UnitEntity.SkillEffectInfo> effectList,int StatusTypeId ){ //効果種別ID 1:bad 2:バフ 3：デバフ
        string desc=string.Empty;

        //bad
        if(StatusTypeId==1){
            // Effects are shown in list order; effect_type_id values not tested below are skipped
            // silently.
            foreach (Entity.UnitEntity.SkillEffectInfo info in effectList){
                if(info.effect_type_id==4012){
                    // The separator goes in only after the first name, so 4012 then 4014 gives
                    // "毒/麻痺"; a repeated effect repeats its name, as in "毒/毒".
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="毒";
                }else if(info.effect_type_id==4013){
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="出血";
                }else if(info.effect_type_id==4014){
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="麻痺";
                }else if(info.effect_type_id==4015){
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="睡眠";
                }else if(info.effect_type_id==4016){
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="暗闇";
                }else if(info.effect_type_id==4017){
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="沈黙";
                }else if(info.effect_type_id==4018){
                    if(desc!=string.Empty){
                        desc+="/";
                    }
                    desc+="恐怖";
                }
            }
        }else if(StatusTypeId==2){
            //[バフ]
            foreach (Entity.UnitEntity.SkillEffectInfo info in effectList){
                // Each matching effect adds its own line with its state_param; two ATK buffs of 10
                // and 20 give two lines, not one line of 30.
                if(info.effect_type_id==3001){ //ATK
                        desc+=string.Format("・ATK{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3002){ //DEF
                    desc+=string.Format("・DEF{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3004){ //SPD
                    desc+=string.Format("・SPD{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3005){ //クリティカル率アップ
                    desc+=string.Format("・クリティカル率{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3006){ //属性効果上昇
                    desc+=string.Format("・属性効果{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3007){ //弱体成功率アップ
                    desc+=string.Format("・弱体成功率{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3008){ //弱体耐性アップ
                    desc+=string.Format("・弱体耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3009){ //スキルダメージ
                    desc+=string.Format("・スキルダメージ{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3010){ //リミットダメージ
                    desc+=string.Format("・リミットダメージ{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3011){ //クリティカルダメージ
                    desc+=string.Format("・クリティカルダメージ{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3014){ //回避率
                    desc+=string.Format("・回避率{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3015){ //毒耐性アップ
                    desc+=string.Format("・毒耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3016){ //出血耐性アップ
                    desc+=string.Format("・出血耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3017){ //麻痺耐性アップ
                    desc+=string.Format("・麻痺耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3018){ //睡眠耐性アップ
                    desc+=string.Format("・睡眠耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3019){ //暗闇耐性アップ
                    desc+=string.Format("・暗闇耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3020){ //沈黙耐性アップ
                    desc+=string.Format("・沈黙耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3021){ //恐怖耐性アップ
                    desc+=string.Format("・恐怖耐性{0}%アップ\n",info.state_param);
                }else if(info.effect_type_id==3022){ //ダメージカット
                    // As in AutoSkillStatus, damage cut puts the number before the label.
                    desc+=string.Format("・{0}%ダメージカット\n",info.state_param);
                }
            }
        }else if(StatusTypeId==3){
            //[デバフ]
            foreach (Entity.UnitEntity.SkillEffectInfo info in effectList){
                // The debuff ids here are the same ones AutoSkillStatus queries for debuffs, each
                // formatted with this effect's state_param.
                if(info.effect_type_id==4001){ //ATK
                        desc+=string.Format("・ATK{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4002){ //DEF
                    desc+=string.Format("・DEF{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4003){ //SPD
                    desc+=string.Format("・SPD{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4004){ //クリティカル率ダウン
                    desc+=string.Format("・クリティカル率{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4005){ //属性効果ダウン
                    desc+=string.Format("・属性効果{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4006){ //弱体耐性ダウン
                    desc+=string.Format("・弱体耐性{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4007){ //スキルダメージ
                    desc+=string.Format("・スキルダメージ{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4008){ //リミットダメージ
                    desc+=string.Format("・リミットダメージ{0}%ダウン\n",info.state_param);
                }else if(info.effect_type_id==4009){ //クリティカルダメージ
                    desc+=string.Format("・クリティカルダメージ{0}%ダウン\n",info.state_param);
                }
            }
        }
        // Empty when nothing in effectList matches the requested category.
        return desc;
    }

    /// <summary>
    /// unitId is the name of the panel to keep selected; every other child, title panels included,
    /// gets its UnSelect called, so each child of _StatusGroup must carry a BattleStatusPanel.
    /// </summary>
    public void UnSelect(string unitId){ //指定空配下の_unitIdを解除
        foreach (Transform child in _StatusGroup.transform){
            // Matching is by exact name string, so "1" spares only the panel named "1".
            if(child.name!=unitId){
                child.gameObject.GetComponent<BattleStatusPanel>().UnSelect();
            }
        }
    }

    /// <summary>
    /// Hides the menu and removes everything Init created so that the next Init starts from an
    /// empty group.
    /// </summary>
    public void OnClose(){
        this.gameObject.SetActive(false);
        //データ初期化
        foreach (Transform child in _StatusGroup.transform){
            // Writes each panel's name to the Unity console before it is removed.
            Debug.Log(child.name);
            Destroy(child.gameObject);
        }
        // Clears the last description so it is not shown when the menu is next opened; the quest
        // name text is left as it is.
        _StatusDesc.GetComponent<UnityEngine.UI.Text>().text=string.Empty;
    }
}
