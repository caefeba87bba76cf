/*
 * Drives the game through its battle scene from outside and checks what it shows, logs and sends.
 * Each test starts a PlayerRun and reaches SCENE_BATTLE through Battle or the tutorial flow, then
 * issues tap, click, wait and until command lines. It reads back dumps, log text, the requests the
 * test server saved, and monster stats taken by reflection. Turn taps the attack and keeps waiting
 * until a log marker appears, and the damage asserts trace the per-hit arithmetic of one turn.
 * Must fails a test at a failed command line, while Run and the wait loops only collect output, so
 * a loop that runs out is caught by the assert after it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_BATTLE: turns, skills and targets, auto, waves and the result, loss and continue, retire.</summary>
    public class BattleTests
    {
        /// <summary>A returning player from the home screen's battle button into the first turn's commands.</summary>
        static PlayerRun Battle(params string[] variants)
        {
            // Variants are key=value pairs written into the server's variant table in order, so a
            // caller's entry with the same key replaces this default.
            var run = new PlayerRun(new[] { "user_device=returning" }.Concat(variants).ToArray());
            // Every line goes through Must, so a failed command fails the test here; the closing
            // eight seconds let the battle reach the first turn's commands before a test taps.
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnBattleDebug", "until SCENE_BATTLE 30", "wait 8");
            return run;
        }

        /// <summary>The HP (or SP) a monster holds (its stats are kept masked; the property reads them back).</summary>
        static int Hp(string objectName, string stat = "Hp")
        {
            // First throws when no object carries that name, so a wrong name fails the test rather
            // than reading zero.
            var go = Engine.AllObjects(true).First(g => g.name == objectName);
            // The component is matched by its type's name and read by reflection, so the test
            // needs no compile-time reference to the BattleMonster type.
            var c = go.GetComponents<UnityEngine.Component>().First(x => x.GetType().Name == "BattleMonster");
            var status = c.GetType().GetField("statusInfo").GetValue(c);
            // stat names the property read on statusInfo, Hp by default or Sp, and its value is
            // cast to int.
            return (int)status.GetType().GetProperty(stat).GetValue(status);
        }

        /// <summary>
        /// Takes the first text="..." attribute in the dump under path; when the dump has none, the
        /// failed match's group gives an empty string.
        /// </summary>
        static string Text(PlayerRun run, string path) => Regex.Match(run.Dump(path), "text=\"([^\"]*)\"").Groups[1].Value;

        /// <summary>Taps the attack and runs the turn until the next turn's commands are shown (or the battle ends).</summary>
        static string Turn(PlayerRun run, string until = "TurnDisplayFinish")
        {
            // The tap goes through Must so a refused tap fails at once; the waits after it use Run
            // and add their output to the same text.
            var text = run.Must("tap BattleCommondView.OnAttack");
            // At most 60 one-second waits: when the marker never shows, the text is returned
            // without it and the caller's asserts fail instead.
            for (int i = 0; i < 60 && !text.Contains(until); i++) text += run.Run("wait 1");
            return text;
        }

        /// <summary>Runs the game a second at a time until the condition holds (at most 200 s).</summary>
        static void Until(PlayerRun run, System.Func<bool> done)
        {
            // done is checked before each wait and once more after the loop, and the assert
            // message carries the whole output.
            for (int i = 0; i < 200 && !done(); i++) run.Run("wait 1");
            Assert.True(done(), run.Output);
        }

        /// <summary>
        /// Reads a field of the request the test server saved for that api; a null field gives null
        /// rather than a string.
        /// </summary>
        static string Kept(PlayerRun run, string api, string field) => run.Server.State.Saved[api][field]?.ToString();

        [Fact]
        public void J1_TutorialStartsTheQuestAndAnAttackRunsATurnInSpeedOrder()
        {
            // No home screen here: after the terms and entry taps, the opening's left button leads
            // straight into SCENE_BATTLE.
            using var run = new PlayerRun("user_tutorial_update=battle");
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.OnTermsAgree", "tap StartDataEntryView.OnEntry",
                "until SCENE_OPENING 30", "click _LeftButtonGroup/_LeftButton", "until SCENE_BATTLE 30", "wait 8");
            Assert.Equal("100101", Kept(run, "user_quest_start", "quest_id"));
            Assert.Equal("1", Kept(run, "user_quest_start", "deck_id"));

            var turn = Turn(run);
            Assert.DoesNotContain("AttackCount Missing", turn);
            // Action lines are taken in log order, so the expected array fixes the whole turn's
            // order, units and monsters alike.
            var order = Regex.Matches(turn, @"Action : (\d+)").Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "100401", "100101", "100201", "100301", "200201", "200101" }, order);
            // 650/10 at 120 % (water on fire), 600/10, 550/10 at 120 %, 500 +10 % (own auto skill) /10 at 80 % (wind on fire).
            Assert.Equal(300 - 78 - 60 - 66 - 44, Hp("MonsterInfo1"));
            // MonsterInfo2 keeps its 360 because all four hits land on MonsterInfo1: 78 + 60 + 66
            // + 44 = 248 leaves it at 52.
            Assert.Equal(360, Hp("MonsterInfo2"));
            // 250/20 at 120 % (water on fire), then 200/20.
            Assert.Equal("1175", Text(run, "_UnitGroupList[0]/_UnitPanel/_HpGaugeText"));
        }

        [Fact]
        public void J2_ActiveSkillHitsTheChosenTargetAndStartsItsCooldown()
        {
            using var run = Battle();
            // The skill button comes first, then the target tap; the dump must then show the
            // target circle on MonsterInfo2.
            run.Must("tap _UnitGroupList[0]/_UnitPanel:BattleUnitPanel.OnActiveSkill1Button", "tap MonsterInfo2:BattleMonster.OnTarget");
            Assert.Contains("_TargetCircle", run.Dump("MonsterInfo2"));
            var turn = Turn(run);
            // ActionStart 2 marks an active skill's action in the log; the SP skill shows as
            // ActionStart 3 in the next test.
            Assert.Contains("ActionStart 2", turn);
            // All on the target: 650/10, the skill's 600 × 150 %/10 at 80 % (fire on water), 550/10, 550/10.
            Assert.Equal(360 - 65 - 72 - 55 - 55, Hp("MonsterInfo2"));
            // Choosing a target moves every hit, so MonsterInfo1 stays at its full 300 while
            // MonsterInfo2 ends at 360 − 247 = 113.
            Assert.Equal(300, Hp("MonsterInfo1"));
            // The skill's wait counter reads 2 right after use; tapping the button again while it
            // counts down must bring no ActionStart 2 into the next turn.
            Assert.Equal("2", Text(run, "_UnitGroupList[0]/_UnitPanel/_WaitTurn1"));
            run.Must("tap _UnitGroupList[0]/_UnitPanel:BattleUnitPanel.OnActiveSkill1Button");
            Assert.DoesNotContain("ActionStart 2", Turn(run));
        }

        [Fact]
        public void J2_FullSpGaugeLetsTheSpSkillGoAndAFullGearGaugeBursts()
        {
            using var run = Battle();
            Turn(run);
            // One plain turn fills unit 0's SP gauge; the text is checked by prefix because markup
            // follows the number.
            Assert.StartsWith("100<", Text(run, "_UnitGroupList[0]/_UnitPanel/_SpGaugeText"));
            run.Must("tap _UnitGroupList[0]/_UnitPanel:BattleUnitPanel.OnSpecialSkillButton");
            var sp = Turn(run);
            // The SP skill runs as ActionStart 3 directly after 100101's Action line, so unit 0 is
            // 100101, and the gauge then reads 50.
            Assert.Matches(@"Action : 100101\s+\[log\] ActionStart 3", sp);
            Assert.StartsWith("50<", Text(run, "_UnitGroupList[0]/_UnitPanel/_SpGaugeText"));
            // The SP skill's background, like each unit's and monster's effect, is set to no rotation, not to a zero quaternion.
            Assert.DoesNotContain(Engine.AllObjects(true), g => UnityEngine.Quaternion.Dot(g.transform.localRotation, g.transform.localRotation) == 0);

            Turn(run);
            Turn(run);
            // Two more plain turns raise the gear gauge to level 1; Ready turns the label into
            // READY? and during the burst it shows a percentage.
            Assert.Equal("1", Text(run, "BattleCommondView/_GearNoText"));
            run.Must("tap BattleCommondView.OnGearReady");
            Assert.Equal("READY?", Text(run, "BattleCommondView/_GearNoText"));
            run.Must("tap BattleCommondView.OnGearBurst");
            var burst = Turn(run);
            Assert.Contains("%", Text(run, "BattleCommondView/_GearNoText"));
            // Gear level 1 adds 5 % attack: 650 × 105 % /10 on the wolf.
            Assert.Contains("[log] 68のダメージ", burst);
            // The ogre gains 100 SP at its own action and 100 at each attack that strikes it: full in two turns.
            Assert.Equal(300, Hp("MonsterInfo2", "Sp"));
        }

        [Fact]
        public void J2_GearGaugeCrossingALevelCountsItsOverflowOnce()
        {
            using var run = Battle();
            Turn(run);
            // Both skills are queued before the second turn's attack tap, so they run in that
            // turn.
            run.Must("tap _UnitGroupList[0]/_UnitPanel:BattleUnitPanel.OnSpecialSkillButton", "tap _UnitGroupList[1]/_UnitPanel:BattleUnitPanel.OnActiveSkill1Button");
            Turn(run);
            // 120, then 235 (the heal gives 15), then 285 + the turn's 60 crosses 300: 345, not 390.
            Turn(run);
            // The two-second wait lets the turn's display settle before the gear is readied and
            // burst; the label is read by its prefix because markup follows.
            run.Must("wait 2", "tap BattleCommondView.OnGearReady", "tap BattleCommondView.OnGearBurst");
            Assert.StartsWith("38<", Text(run, "BattleCommondView/_GearNoText"));
            // The burst drains 150 a turn (the first one clears the wave first): 345 crosses 300 to 195, not 90.
            Turn(run);
            // Two burst turns drain the gauge, and the label is read again once the display
            // settles.
            Turn(run);
            run.Must("wait 2");
            Assert.StartsWith("21<", Text(run, "BattleCommondView/_GearNoText"));
        }

        [Fact]
        public void J2_AMonsterAimingAtTheLowestAttackStrikesThatUnitAndNotTheSlowest()
        {
            // ソラ has the lowest attack (500), ハルト the lowest speed (70 in this variant).
            using var run = Battle("user_quest_start=atklow");
            // One turn is enough for the monster's choice to show in the unit panels' HP texts.
            Turn(run);
            Assert.Equal("1481", Text(run, "_UnitGroupList[2]/_UnitPanel/_HpGaugeText"));
            Assert.Equal("1100", Text(run, "_UnitGroupList[1]/_UnitPanel/_HpGaugeText"));
        }

        [Fact]
        public void AMissingSharedMonsterEffectShowsTheLoadErrorAndGoesToTheTitle()
        {
            using var run = new PlayerRun("user_device=returning");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30");
            // Folder 11 holds the downloaded effect bundles that texture monsters share.
            System.IO.Directory.Delete(System.IO.Path.Combine(run.DataFolder, "persistent", "11"), true);
            // The folder is removed only after the home screen is reached, so loading the battle
            // is the step that meets the missing bundles.
            run.Must("tap GlobalMenu.OnBattleDebug", "until SCENE_BATTLE 30", "wait 1");
            Assert.Contains("データ取得エラー", run.Dump("_SystemPopup"));
            // The error popup's center button must lead back to SCENE_START.
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_START 30");
        }

        [Fact]
        public void J3_AutoLetsTheGambitChooseUntilItIsTurnedOff()
        {
            using var run = Battle();
            run.Must("tap BattleCommondView.OnAutoBattle true", "wait 0.5", "tap BattleCommondView.OnAutoActiveSkill true");
            var auto = Turn(run, "TurnFinish");
            // The gambit's skill line picks each ready skill with damage first: skill A of 100101.
            Assert.Equal(4, Regex.Matches(auto, "ActionStart 2").Count);
            Assert.Equal("2", Text(run, "_UnitGroupList[0]/_UnitPanel/_WaitTurn1"));
            // With auto on, a further turn starts with no attack tap: its BattleStart appears
            // within 20 seconds.
            var next = run.Run("wait 20");
            Assert.Contains("BattleStart", next);
            run.Must("tap BattleCommondView.OnAutoBattle false");
            // Once auto is off, 40 seconds bring exactly one TurnDisplayFinish, the end of the
            // turn under way, and no new BattleStart: the battle waits for a tap.
            var off = run.Run("wait 40");
            Assert.Single(Regex.Matches(off, "TurnDisplayFinish"));
            Assert.DoesNotContain("BattleStart", off);
        }

        [Fact]
        public void J4_LastWaveFallsSendsTheLogAndTheResultShowsExpAndRewardsThenTheQuests()
        {
            using var run = Battle();
            // All three auto options are on, so one attack tap lets the battle play out to its
            // end.
            run.Must("tap BattleCommondView.OnAutoBattle true", "wait 0.5", "tap BattleCommondView.OnAutoActiveSkill true", "wait 0.5", "tap BattleCommondView.OnAutoSpSkill true");
            run.Must("tap BattleCommondView.OnAttack");
            // Until waits at most 200 seconds for the quest end request to reach the server.
            Until(run, () => run.Apis.Contains("user_quest_end"));
            Assert.Contains("Action : 200401", run.Output);
            var log = run.Server.State.Saved["user_quest_end"]["result_data"].AsArray();
            // The log sent with quest end holds one entry per wave, steps 1 and 2, each with five
            // unit entries.
            Assert.Equal(new[] { 1, 2 }, log.Select(w => (int)w["battle_step"]));
            Assert.All(log, w => Assert.Equal(5, w["unit_log"].AsArray().Count));
            // The first wave's total damage covers at least the two monsters' HP seen above, 300 +
            // 360 = 660.
            Assert.True((int)log[0]["total_damage"] >= 300 + 360);
            Assert.True(log.Sum(w => (int)w["chain_count"]) > 0);
            // Auto mode is kept in PlayerPrefs under battle_auto.
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("battle_auto", 0));

            run.Must("wait 3");
            var clear = run.Dump("BattleView/_BattleResultView");
            Assert.Contains("_RankExp text=\"+50\"", clear);
            Assert.Contains("_UnitExp text=\"+120\"", clear);
            // The gauges have filled: the first unit's answer says level 21, the others stay at 20.
            Assert.Matches("_LvUp image=[^\n]*\n *_UnitLv text=\"LV  21\"", clear);
            // The level-up row is an LvUp image line directly followed by LV 21; four other rows
            // stay at LV 20.
            Assert.Equal(4, Regex.Matches(clear, "_UnitLv text=\"LV  20\"").Count);
            // Each OnNextResult moves one page: exp, then rewards with 800 gold and three reward
            // panels, then the quest map request.
            run.Must("tap BattleResultView.OnNextResult", "wait 1");
            var rewards = run.Dump("BattleView/_BattleResultView");
            Assert.Contains("_Gold text=\"+800\"", rewards);
            Assert.Equal(3, Regex.Matches(rewards, "BattleRewardPanel").Count);
            run.Must("tap BattleResultView.OnNextResult", "wait 2");
            Assert.Equal("user_quest_map", run.Apis.Last());
        }

        [Fact]
        public void J5_FallenPartyContinuesWithFullHp()
        {
            using var run = Battle("user_quest_start=strong");
            // With the strong variant the party falls in the first turn; ten seconds reach the
            // continue panel with unit 0 at 0 HP.
            run.Must("tap BattleCommondView.OnAttack", "wait 10");
            Assert.Contains("_ContinuePanel", run.Dump("BattleContinueView"));
            Assert.Equal("0", Text(run, "_UnitGroupList[0]/_UnitPanel/_HpGaugeText"));
            // Continuing sends user_quest_continue for the same quest, closes the panel and
            // restores the units' HP, 1200 on unit 0 and 1000 on unit 3.
            run.Must("tap BattleContinueView.OnContinue", "wait 3");
            Assert.Equal("100101", Kept(run, "user_quest_continue", "quest_id"));
            Assert.DoesNotContain("_ContinuePanel", run.Dump("BattleContinueView"));
            Assert.Equal("1200", Text(run, "_UnitGroupList[0]/_UnitPanel/_HpGaugeText"));
            Assert.Equal("1000", Text(run, "_UnitGroupList[3]/_UnitPanel/_HpGaugeText"));
        }

        [Fact]
        public void J5_GivingUpRetiresAsGameOverAndLeavesForTheQuests()
        {
            using var run = Battle("user_quest_start=strong");
            // Giving up sends retire with status 6, shows the game over, and then goes to the
            // quest map.
            run.Must("tap BattleCommondView.OnAttack", "wait 10", "tap BattleContinueView.OnGiveUp", "wait 1");
            Assert.Equal("6", Kept(run, "user_quest_retire", "status"));
            Assert.Contains("_GameOver", run.Dump("BattleContinueView"));
            run.Must("wait 3");
            Assert.Equal("user_quest_map", run.Apis.Last());
        }

        [Fact]
        public void J6_MenuRetireAsksTwiceThenRetiresToTheQuests()
        {
            using var run = Battle();
            run.Must("tap BattleCommondView.OnMenu", "wait 0.5");
            Assert.Contains("第1章 はじまりの森/森の入口", run.Dump("_BattleMenuView"));
            // The first retire tap in the retire view only asks again, so no retire request yet;
            // the second sends status 5, unlike the 6 of giving up after a loss.
            run.Must("tap BattleCommondView.OnRetire", "wait 0.5", "tap BattleRetireView.OnRetire", "wait 0.5");
            Assert.DoesNotContain("user_quest_retire", run.Apis);
            run.Must("tap BattleRetireView.OnRetire", "wait 1");
            Assert.Equal("5", Kept(run, "user_quest_retire", "status"));
            run.Must("wait 3");
            Assert.Equal("user_quest_map", run.Apis.Last());
        }

        [Fact]
        public void PoisonLandsOnAMonsterWithoutResistsAndTakesItsTickAtTurnEnd()
        {
            using var run = Battle();
            run.Must("tap _UnitGroupList[0]/_UnitPanel:BattleUnitPanel.OnActiveSkill2Button");
            // Skill 2 takes the place of 100101's plain 60-damage hit from the first test, so the
            // expected total has no term for it.
            Turn(run);
            // 78, 66 and 44 from the attacks, then 10 % of 300 from the poison.
            Assert.Equal(300 - 78 - 66 - 44 - 30, Hp("MonsterInfo1"));
        }

        [Fact]
        public void QuestEndFailureResendsTheSameLogOnOk()
        {
            // The failed variant makes the first quest end request fail.
            using var run = Battle("user_quest_end=failed");
            run.Must("tap BattleCommondView.OnAutoBattle true", "wait 0.5", "tap BattleCommondView.OnAutoActiveSkill true");
            run.Must("tap BattleCommondView.OnAttack");
            Until(run, () => run.Apis.Contains("user_quest_end"));
            run.Must("wait 1");
            Assert.Contains("通信に失敗しました", run.Dump("_SystemPopup"));
            run.Server.Variants["user_quest_end"] = "";
            // The popup's right button sends quest end again; two such requests and a result
            // screen with the rank exp show that the retry got through.
            run.Must("click _RightButtonGroup/_RightButton", "wait 2");
            Assert.Equal(2, run.Apis.Count(a => a == "user_quest_end"));
            Assert.Contains("_RankExp text=\"+50\"", run.Dump("BattleView/_BattleResultView"));
        }
    }
}
