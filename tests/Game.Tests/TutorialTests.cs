/*
 * Plays a new player's whole tutorial: the opening, a skipped first story, two battles each
 * followed by a story, the first gacha draw and a last story, ending on the quest list. It then
 * restarts and checks that a later start goes straight to the home screen. Story and Battle move
 * the run through their scenes with PlayerRun commands. Sent reads the requests the fake server
 * received, so the test can check which stories and quests were sent, and in what order.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>A new player's whole tutorial, from the title to the quest list (step 99).</summary>
    public class TutorialTests
    {
        /// <summary>
        /// Takes the text between the first two double quotes of the message dump.
        /// </summary>
        static string Line(PlayerRun run) => run.Dump("_textTransform/message").Split('"')[1];

        /// <summary>Plays the story the tutorial moved to, a tap a line (stories 2 to 4 have two). Returns the first.</summary>
        static string Story(PlayerRun run)
        {
            // The first line is read after a second, and then two taps follow. It returns right
            // after the last tap, leaving the scene change to the caller's next "until".
            run.Must("until SCENE_STORY 30", "wait 1");
            var first = Line(run);
            run.Must("tap StoryViewManager.TapOneStep", "wait 1", "tap StoryViewManager.TapOneStep");
            return first;
        }

        /// <summary>Attacks a turn at a time until the quest is cleared (a tutorial battle has no auto).</summary>
        static void Battle(PlayerRun run)
        {
            // Eight seconds pass before the first attack.
            run.Must("until SCENE_BATTLE 30", "wait 8");
            var text = "";
            // At most 20 turns are played, and each attack is followed by up to 30 one-second
            // waits. text holds one turn's output, which is restarted by each attack and added to
            // by each wait. A QuestClear found in it ends both loops. If the limits run out, the
            // method returns with no check of its own.
            for (int turn = 0; turn < 20 && !text.Contains("QuestClear"); turn++)
            {
                text = run.Must("tap BattleCommondView.OnAttack");
                for (int i = 0; i < 30 && !text.Contains("TurnDisplayFinish") && !text.Contains("QuestClear"); i++) text += run.Run("wait 1");
            }
        }

        /// <summary>
        /// Gives the named field of every request with that api_name, in the order the requests
        /// were sent.
        /// </summary>
        static string[] Sent(PlayerRun run, string api, string field) => run.Server.Sent.Where(r => r["api_name"] == api).Select(r => r[field]).ToArray();

        [Fact]
        public void J1_NewPlayersTutorialRunsToTheQuestListAndALaterStartGoesHome()
        {
            using var run = new PlayerRun();
            // Here the opening popup is answered with its right button, and the run waits five
            // seconds before watching for the story scene.
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.OnTermsAgree", "type _NameInput ハルカ", "tap StartDataEntryView.OnEntry",
                "until SCENE_OPENING 30", "click _RightButtonGroup/_RightButton", "wait 5", "until SCENE_STORY 30", "wait 1");
            Assert.Equal("ハルカ、目を覚まして。", Line(run));
            run.Must("tap StoryViewManager.OnSkipButton", "tap StoryViewManager.OnSkipOKButton");
            Battle(run);
            Assert.Equal("やったね、ハルカ！　初めての勝利だよ。", Story(run));
            Battle(run);
            Assert.Equal("ハルカ、仲間を呼ぼう。", Story(run));
            run.Must("until SCENE_GACHA 30", "wait 2", "tap GachaEffectView.OnClickPush", "wait 1");
            // During the tutorial gacha, the effect view has no tap-all-skip button.
            Assert.DoesNotContain("_TapAllSkip", run.Dump("_GachaEffectView"));
            run.Must("wait 69", "tap GachaEffectView.OnClickToGachaResult", "wait 1",
                "tap GachaResultView.OnClickToDetail", "wait 1", "tap GachaFirstUnitView.OnClick", "wait 1", "tap GachaFirstUnitView.OnClick");
            Assert.Equal("新しい仲間と一緒に行こう。", Story(run));
            run.Must("until SCENE_QUEST 30");
            // Stories 1 to 4 and quests 1001 and 1002 must have been sent in order, and the
            // tutorial must end at step 99.
            Assert.Equal(new[] { "1", "2", "3", "4" }, Sent(run, "user_story", "story_id"));
            Assert.Equal(new[] { "1001", "1002" }, Sent(run, "user_quest_start", "quest_id"));
            Assert.Equal(99, run.Server.State.TutorialId);

            // After the restart, Start goes straight to SCENE_HOME, and the collected output must
            // hold no exception.
            run.Restart();
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30");
            Assert.DoesNotContain("Exception", run.Output);
        }
    }
}
