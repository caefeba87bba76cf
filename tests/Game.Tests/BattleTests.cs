using System.Linq;
using System.Reflection;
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
            var run = new PlayerRun(new[] { "contents_download=battle", "user_device=returning" }.Concat(variants).ToArray());
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnBattleDebug", "until SCENE_BATTLE 30", "wait 8");
            return run;
        }

        /// <summary>The HP a fighter holds (its stats are kept masked; the property reads them back).</summary>
        static int Hp(string objectName, string script = "BattleMonster")
        {
            var go = Engine.AllObjects(true).First(g => g.name == objectName);
            var c = go.GetComponents<UnityEngine.Component>().First(x => x.GetType().Name == script);
            var status = c.GetType().GetField("statusInfo").GetValue(c);
            return (int)status.GetType().GetProperty("Hp").GetValue(status);
        }

        static string Text(PlayerRun run, string path) => Regex.Match(run.Dump(path), "text=\"([^\"]*)\"").Groups[1].Value;

        static string Kept(PlayerRun run, string api, string field) => run.Server.State.Saved[api][field]?.ToString();

        [Fact]
        public void J1_TutorialStartsTheQuestAndAnAttackRunsATurnInSpeedOrder()
        {
            using var run = new PlayerRun("contents_download=battle", "user_tutorial_update=battle");
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.OnTermsAgree", "tap StartDataEntryView.OnEntry",
                "until SCENE_OPENING 30", "click _SystemPopup/_LeftButton", "until SCENE_BATTLE 30", "wait 8");
            Assert.Equal("100101", Kept(run, "user_quest_start", "quest_id"));
            Assert.Equal("1", Kept(run, "user_quest_start", "deck_id"));

            var turn = run.Must("tap BattleCommondView.OnAttack", "wait 12");
            var order = Regex.Matches(turn, @"Action : (\d+)").Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "100401", "100101", "100201", "100301", "200201", "200101" }, order);
            // 650/10 at 80 % (wind on fire), 600/10, 550/10 at 120 % (water on fire), 500 +10 % (own auto skill) /10.
            Assert.Equal(300 - 52 - 60 - 66 - 54, Hp("MonsterInfo1"));
            Assert.Equal(360, Hp("MonsterInfo2"));
            // 250/20 at 120 % (water on fire), then 200/20.
            Assert.Equal("1175", Text(run, "_UnitGroupList[0]/_UnitPanel/_HpGaugeText"));
        }
    }
}
