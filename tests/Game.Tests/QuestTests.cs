/*
 * Walks the quest flow through the same command host and checks the screens' dumps, the forms the
 * test server received, and PlayerPrefs. It covers the map and its chapters, the event and
 * material lists, a group's quest list, support and party choice, short stamina and recovery
 * items, the trip into battle and back, story scenes around a first clear, server refusals, and
 * the support setup in the profile scene. Home and List bring a run to the home screen or to the
 * first group's list, Count counts dump lines holding a text, and Sent takes the last form sent
 * for an api. Each test's asserts depend on the order of the commands before them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_QUEST: the map, the event lists, quest lists, support and party, stamina, the move
    /// into battle and back; and the support units' setup in SCENE_PROFILE.</summary>
    public class QuestTests
    {
        static PlayerRun Home(params string[] variants)
        {
            // user_device=returning comes first, so a caller's variant with the same key replaces
            // it.
            var run = new PlayerRun(new[] { "user_device=returning" }.Concat(variants).ToArray());
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30");
            return run;
        }

        /// <summary>From home to the map, then the list of the chapter's first open group (2-1).</summary>
        static PlayerRun List(params string[] variants)
        {
            var run = Home(variants);
            // Pointer button #1 opens the list of the chapter's first open group; the one-second
            // waits let the map and then the list load before a caller dumps them.
            run.Must("tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1", "tap _QuestMapPointerButton(Clone)#1:QuestMapPointerButton.OnClickButton", "wait 1");
            return run;
        }

        /// <summary>
        /// Counts lines, not occurrences: a line that holds the part twice counts once.
        /// </summary>
        static int Count(string text, string part) => text.Split('\n').Count(l => l.Contains(part));

        /// <summary>
        /// The last form sent with that api_name; Last throws when none was sent, which fails the
        /// test.
        /// </summary>
        static Dictionary<string, string> Sent(PlayerRun run, string api) => run.Server.Sent.Last(f => f["api_name"] == api);

        [Fact]
        public void J1_MapShowsTheOpenGroupsAndAnOpenChapterReloadsIt()
        {
            using var run = Home();
            run.Must("tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1");
            var map = run.Dump("_QuestMapView");
            // Chapter 2 opens with two group pointers, one of them emphasized, and its number is
            // kept in PlayerPrefs.
            Assert.Equal(2, Count(map, "_QuestMapPointerButton(Clone)"));
            Assert.Equal(1, Count(map, "_EmphasisCircle"));
            Assert.Contains("_Text text=\"第2章 霧の森\"", map);
            Assert.Equal("2", UnityEngine.PlayerPrefs.GetString("quest_chapter_id", ""));

            // List button #3 brings no second map request, while #1 below reloads the scene for
            // chapter 1 with three pointers and updates the kept chapter.
            run.Must("tap _QuestMapListButton(Clone)#3:QuestMapListButton.OnClickButton", "wait 2");
            Assert.Single(run.Apis, "user_quest_map");

            run.Must("tap _QuestMapListButton(Clone)#1:QuestMapListButton.OnClickButton", "wait 1", "until SCENE_QUEST 30", "wait 1");
            Assert.Equal("1", Sent(run, "user_quest_map")["chapter_id"]);
            Assert.Equal("1", UnityEngine.PlayerPrefs.GetString("quest_chapter_id", ""));
            Assert.Equal(3, Count(run.Dump("_QuestMapView"), "_QuestMapPointerButton(Clone)"));
        }

        [Fact]
        public void J2_EventAndSpecialQuestsListTheirTabAndTheEmptyAndLockedTabsSaySo()
        {
            using var run = Home();
            run.Must("tap GlobalMenu.OnEvent", "until SCENE_QUEST 30", "wait 1");
            var events = run.Dump("_QuestEventView");
            Assert.Contains("_QuestCommonFooterText text=\"EVENT\"", events);
            // The event tab has two enabled banners; side tabs 3 and 2 then show an empty message
            // and a locked message with its popup.
            Assert.Equal(2, Count(events, "_QuestListBanner(Clone) button=on"));
            Assert.Contains("Text text=\"12/10 15:00〜12/24 14:59\"", events);

            run.Must("tap QuestEventView.OnClickSideMenu 3", "wait 0.5");
            Assert.Contains("_emptyListMessage text=\"キャラクタークエストはありません\"", run.Dump("_QuestEventView"));
            run.Must("tap QuestEventView.OnClickSideMenu 2", "wait 0.5");
            Assert.Contains("_emptyListMessage text=\"ストーリーを進めると解放されます\"", run.Dump("_QuestEventView"));
            Assert.Contains("ボスクエストはメインストーリー2章5-8をクリアすることで解放されます", run.Dump("_SystemPopup"));

            // The popup is closed before the material menu is opened from the global menu; that
            // list has one enabled banner and one line with Overlay.
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "tap GlobalMenu.OnSpQuest", "wait 1", "until SCENE_QUEST 30", "wait 1");
            var material = run.Dump("_QuestEventView");
            Assert.Contains("_QuestCommonFooterText text=\"MATERIAL\"", material);
            Assert.Equal(1, Count(material, "_QuestListBanner(Clone) button=on"));
            Assert.Equal(1, Count(material, "Overlay"));
        }

        [Fact]
        public void J3_QuestListShowsEachQuestsStateCountAndCost()
        {
            using var run = List();
            // List sends quest_group_id 2001 for the group shown as 2-1.
            Assert.Equal("2001", Sent(run, "user_quest")["quest_group_id"]);
            var list = run.Dump("_QuestListView");
            Assert.Contains("_QuestTitle text=\"2-1 霧の入口\"", list);
            // Each row shows its quest's state: one cleared, one new, a play count of 2 out of 3,
            // costs of 5 and, in red, 50, one button off and one lock.
            Assert.Equal(1, Count(list, "_ClearIcon"));
            Assert.Equal(1, Count(list, "_NewIcon"));
            Assert.Contains("_QuestPlayCount text=\"2/3\"", list);
            Assert.Contains("_QuestAp text=\"AP. 5\"", list);
            Assert.Contains("_QuestAp text=\"<color=red>AP. 50</color>\"", list);
            Assert.Equal(1, Count(list, "_QuestListButton(Clone) button=off"));
            Assert.Equal(1, Count(list, "_Lock"));
        }

        [Fact]
        public void J3_EventDetailShowsItsAnswerAndItsPopupsAndReceivesTheRewards()
        {
            using var run = Home();
            // Banner #1 opens the event's detail.
            run.Must("tap GlobalMenu.OnEvent", "until SCENE_QUEST 30", "wait 1", "click _QuestListBanner(Clone)#1", "wait 1");
            var detail = run.Dump("_QuestEventDetailView");
            // Score and item count are compared with spaces between the digits and the count's x
            // in a size tag, as the dump shows them.
            Assert.Contains("_EventScore text=\" 1 2 , 3 4 5\"", detail);
            Assert.Contains("ItemCount text=\"<size=35>x</size> 0 0 3 7\"", detail);
            Assert.Equal(2, Count(detail, "ItemCount"));
            Assert.Contains("fill=0.25", detail);
            // The shop button is shown and the gacha button is not.
            Assert.Contains("_ShopButton", detail);
            Assert.DoesNotContain("_GachaButton", detail);

            run.Must("tap QuestEventDetailView.OnClickToRanking", "wait 0.5");
            var ranking = run.Dump("_QuestEventRankingPopupView");
            Assert.Contains("_Title text=\"星降る夜の祭典 ランキング（12/10 15:00〜12/24 14:59）\"", ranking);
            // Four player names in the first ranking view, one row marked as the player's own;
            // view 1 shows three.
            Assert.Equal(4, Count(ranking, "_PlayerName"));
            Assert.Equal(1, Count(ranking, "_MyRankingBg"));
            run.Must("tap QuestEventRankingPopupView.OnClickView 1", "wait 0.5");
            Assert.Equal(3, Count(run.Dump("_QuestEventRankingPopupView"), "_PlayerName"));

            run.Must("tap QuestEventRankingPopupView.OnClickClose", "tap QuestEventDetailView.OnClickToReward", "wait 0.5");
            Assert.Contains("_RankingTopRankText text=\"2 〜\\n10\"", run.Dump("_QuestEventRewardPopupView"));
            run.Must("tap QuestEventRewardPopupView.OnClickSwicthTab 1", "wait 0.5");
            var points = run.Dump("_QuestEventRewardPopupView");
            // The points tab shows a total of 50,000 with one reward marked complete.
            Assert.Contains("_TotalScore text=\"50,000\"", points);
            Assert.Equal(1, Count(points, "_CompleteImage"));

            run.Must("tap QuestEventRewardPopupView.OnClickClose", "tap QuestEventDetailView.OnClickGetReward", "wait 1");
            // Receiving the rewards sends the event's group 4001 and opens a popup with score 5000
            // and two reward items.
            Assert.Equal("4001", Sent(run, "user_quest_event_reward")["quest_group_id"]);
            var received = run.Dump("_QuestEventRewardRecievePopupView");
            Assert.Contains("Score text=\"5000\"", received);
            Assert.Equal(2, Count(received, "rewardItem(Clone)"));
        }

        [Fact]
        public void J4_SupportOfTheQuestsElementThePartyAndTheStartOfTheBattle()
        {
            using var run = List();
            run.Must("tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton", "wait 0.5");
            var support = run.Dump("_QuestSupportSelectView");
            // The support list opens on the quest's element 火 with two candidates, one a friend;
            // element 2 lists ミナト and element 4 lists no one.
            Assert.Contains("_SelectElementText text=\"火\"", support);
            Assert.Equal(2, Count(support, "_SupportSelectButton(Clone)"));
            Assert.Equal(1, Count(support, "_FriendIcon"));
            run.Must("tap QuestSupportSelectView.OnClickElement 2", "wait 0.5");
            Assert.Contains("_PlayerName text=\"ミナト\"", run.Dump("_QuestSupportSelectView"));
            run.Must("tap QuestSupportSelectView.OnClickElement 4", "wait 0.5");
            Assert.DoesNotContain("(Clone)", run.Dump("_QuestSupportSelectView"));

            // Back on element 1, candidate #1 leads to the party view.
            run.Must("tap QuestSupportSelectView.OnClickElement 1", "tap _SupportSelectButton(Clone)#1:QuestSupportSelectButton.OnClick", "wait 0.5");
            var party = run.Dump("_QuestPartySelectView");
            // Party view: AP 5, party 1, two boost items and the chosen support's player ハルト.
            Assert.Contains("_AP text=\"AP 5\"", party);
            Assert.Contains("PARTY</size> 1", party);
            Assert.Contains("_BoostItemNum text=\"×2\"", party);
            Assert.Contains("_PlayerName text=\"ハルト\"", party);
            run.Must("tap QuestPartySlider.OnClickRightArrow");
            Assert.Contains("PARTY</size> 2", run.Dump("_QuestPartySelectView/_DeckNum"));
            // From party 2, two left taps give party 3, so the slider wraps from the first party
            // to the last.
            run.Must("tap QuestPartySlider.OnClickLeftArrow", "tap QuestPartySlider.OnClickLeftArrow");
            Assert.Contains("PARTY</size> 3", run.Dump("_QuestPartySelectView/_DeckNum"));

            // With boost tapped, the start sends ticket_flag 1 along with deck 3, the friend
            // 100002 and its unit 100101, and the deck is kept in PlayerPrefs.
            run.Must("tap QuestPartySelectView.OnClickBoostButton", "wait 0.5", "tap QuestPartySelectView.OnClickToBattle", "until SCENE_BATTLE 30");
            var start = Sent(run, "user_quest_start");
            Assert.Equal(("100101", "3", "100002", "100101", "1"), (start["quest_id"], start["deck_id"], start["friend_user_id"], start["unit_id"], start["ticket_flag"]));
            Assert.Equal("3", UnityEngine.PlayerPrefs.GetString("quest_deck_id", ""));
        }

        [Fact]
        public void J5_ShortStaminaOffersTheItemsAndTheirUseRaisesTheHeader()
        {
            using var run = List();
            // Quest #3 needs more AP than the player holds, so the start opens the short popup
            // instead of the battle.
            run.Must("tap _QuestListButton(Clone)#3:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5", "tap QuestPartySelectView.OnClickBoostButton", "tap QuestPartySelectView.OnClickToBattle", "wait 0.5");
            var popup = run.Dump("_QuestApShortPopupView");
            Assert.Contains("APが<color=#ffa200>5</color>足りません。", popup);
            // Each item row shows the 45 AP held and what its current count would raise it to: 55
            // on one row, 105 on another.
            Assert.Contains("_ApCountText text=\"45 > 55\"", popup);
            Assert.Contains("_ApCountText text=\"45 > 105\"", popup);
            // Item #1 starts at one use worth 10 (45 > 55): two increases and a reduce leave two,
            // 45 + 2 × 10 = 65, and use then sends item 4030002 with count 2.
            run.Must("tap _ApShortItem(Clone)#1:QuestApShortItem.OnClickIncrease", "tap _ApShortItem(Clone)#1:QuestApShortItem.OnClickIncrease", "tap _ApShortItem(Clone)#1:QuestApShortItem.OnClickReduce");
            Assert.Contains("_ApCountText text=\"45 > 65\"", run.Dump("_ApShortItem(Clone)#1"));

            run.Must("tap _ApShortItem(Clone)#1:QuestApShortItem.OnClickUse", "wait 1");
            Assert.Equal(("4030002", "2"), (Sent(run, "user_stamina_recovery")["item_id"], Sent(run, "user_stamina_recovery")["item_count"]));
            Assert.Contains("APが回復しました。", run.Dump("_SystemPopup"));
            // The header shows 65 over a maximum of 60, and the short popup's content is gone.
            Assert.Contains("_Ap text=\"65<size=32>/60</size>\"", run.Dump("CommonHeader"));
            Assert.DoesNotContain("_Content", run.Dump("_QuestApShortPopupView"));

            // The second start goes through: quest 100103 with friend and unit 0 for no support
            // and ticket_flag 0.
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "tap QuestPartySelectView.OnClickToBattle", "until SCENE_BATTLE 30");
            Assert.Equal(("100103", "0", "0", "0"), (Sent(run, "user_quest_start")["quest_id"], Sent(run, "user_quest_start")["friend_user_id"], Sent(run, "user_quest_start")["unit_id"], Sent(run, "user_quest_start")["ticket_flag"]));
        }

        [Fact]
        public void ShortStaminaWithoutAnEntryForOneItemOffersTheOthersAndTellsTheShortfall()
        {
            using var run = Home();
            // The item list is taken from the server's user_quest answer, its entry at index 2
            // removed, and stored in the saved state under item_list before the quest scene loads.
            var items = run.Server.Load("user_quest")["data"]["item_list"].AsArray();
            items.RemoveAt(2);
            run.Server.State.Saved["item_list"] = items;
            run.Must("tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1", "tap _QuestMapPointerButton(Clone)#1:QuestMapPointerButton.OnClickButton", "wait 1",
                "tap _QuestListButton(Clone)#3:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5", "tap QuestPartySelectView.OnClickToBattle", "wait 0.5");
            var popup = run.Dump("_QuestApShortPopupView");
            Assert.Contains("APが<color=#ffa200>5</color>足りません。", popup);
            // The shortfall is still 5, and only two item rows are offered.
            Assert.Equal(2, Count(popup, "_ApShortItem(Clone)"));
        }

        [Fact]
        public void J6_AfterTheBattleTheGroupsListIsBackAndItsBackButtonGoesToTheMap()
        {
            using var run = Home();
            // Group #2 this time, then a retire from the menu, confirmed twice, back to
            // SCENE_QUEST.
            run.Must("tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1", "tap _QuestMapPointerButton(Clone)#2:QuestMapPointerButton.OnClickButton", "wait 1",
                "tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5",
                "tap QuestPartySelectView.OnClickToBattle", "until SCENE_BATTLE 30", "wait 8", "tap BattleCommondView.OnMenu", "wait 0.5", "tap BattleCommondView.OnRetire",
                "wait 0.5", "tap BattleRetireView.OnRetire", "wait 0.5", "tap BattleRetireView.OnRetire", "until SCENE_QUEST 30", "wait 1");
            // The return asks user_quest again for group 2002, the one played, and shows its list
            // rather than the map.
            Assert.Equal(2, run.Apis.Count(a => a == "user_quest"));
            Assert.Equal("2002", Sent(run, "user_quest")["quest_group_id"]);
            var scene = run.Dump("SCENE_QUEST");
            Assert.Contains("_QuestTitle text=\"2-2 迷いの小道\"", scene);
            Assert.DoesNotContain("_QuestMapView", scene);

            // The back button then returns from the list to the map.
            run.Must("click QuestSceneManager/_BackButton", "wait 0.5");
            scene = run.Dump("SCENE_QUEST");
            Assert.Contains("_QuestMapView", scene);
            Assert.DoesNotContain("_QuestListView", scene);
        }

        [Fact]
        public void FirstPlayPlaysTheOpeningThenTheBattleTheEndingThenTheResultTheClearStoryThenTheQuestsAndTheSecondPlayNone()
        {
            using var run = List();
            // The first start of quest #2 goes to SCENE_STORY before SCENE_BATTLE.
            run.Must("tap _QuestListButton(Clone)#2:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5",
                "tap QuestPartySelectView.OnClickToBattle", "until SCENE_STORY 30", "wait 1");
            Assert.Contains("川辺の茂みで何かが動いた。", run.Dump("_textTransform/message"));
            // One TapOneStep finishes the opening story; the auto battle then ends in another
            // story scene within 200 seconds.
            run.Must("tap StoryViewManager.TapOneStep", "until SCENE_BATTLE 30", "wait 8", "tap BattleCommondView.OnAutoBattle true", "wait 0.5",
                "tap BattleCommondView.OnAttack", "until SCENE_STORY 200", "wait 1");
            Assert.Contains("待ち伏せていた魔物は川へ逃げていった。", run.Dump("_textTransform/message"));
            // After that story the game returns to SCENE_BATTLE for the result screen, and its
            // second page leads to the clear story and then to SCENE_QUEST.
            run.Must("tap StoryViewManager.TapOneStep", "until SCENE_BATTLE 30", "wait 2");
            Assert.Contains("_UnitExp text=\"+120\"", run.Dump("BattleView/_BattleResultView"));
            run.Must("tap BattleResultView.OnNextResult", "wait 1", "tap BattleResultView.OnNextResult", "until SCENE_STORY 30", "wait 1");
            Assert.Contains("川を渡り、アオイは霧の奥へ進む。", run.Dump("_textTransform/message"));
            run.Must("tap StoryViewManager.TapOneStep", "until SCENE_QUEST 30", "wait 1");
            // Stories 1101, 1102 and 1103 are reported in that order.
            Assert.Equal(new[] { "1101", "1102", "1103" }, run.Server.Sent.Where(f => f["api_name"] == "user_story").Select(f => f["story_id"]));

            // The second play of the same quest has no story: it goes straight to battle, and 150
            // seconds of auto end it before the result pages.
            run.Must("tap _QuestListButton(Clone)#2:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5",
                "tap QuestPartySelectView.OnClickToBattle", "until SCENE_BATTLE 30", "wait 8", "tap BattleCommondView.OnAutoBattle true", "wait 0.5",
                "tap BattleCommondView.OnAttack", "wait 150", "tap BattleResultView.OnNextResult", "wait 1", "tap BattleResultView.OnNextResult", "until SCENE_QUEST 30");
            // Two quest end requests, yet still three story requests.
            Assert.Equal(2, run.Apis.Count(a => a == "user_quest_end"));
            Assert.Equal(3, run.Apis.Count(a => a == "user_story"));
        }

        [Fact]
        public void RefusedStartShowsTheServersMessageThenTheGroupsListAgain()
        {
            using var run = List("user_quest_start=refused");
            // The refused variant makes the start answer with a message; the popup's center button
            // reloads SCENE_QUEST with the 2-1 list.
            run.Must("tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5", "tap QuestPartySelectView.OnClickToBattle", "wait 2");
            Assert.Contains("このクエストには挑戦できません", run.Dump("_SystemPopup"));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 1", "until SCENE_QUEST 30", "wait 1");
            Assert.Contains("_QuestTitle text=\"2-1 霧の入口\"", run.Dump("_QuestListView"));

            // With the server gone, the start fails after its retry and says so.
            run.Server.Dispose();
            run.Must("tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5", "tap QuestPartySelectView.OnClickToBattle", "wait 2");
            Assert.Contains("データの取得に失敗しました", run.Dump("_SystemPopup"));
        }

        [Fact]
        public void ClosedQuestsSendThePlayerHomeAndAnEndedGroupReloadsTheScene()
        {
            using (var run = Home("user_quest_map=closed"))
            {
                // A closed map answer shows a popup whose button returns home with a second
                // user_home request.
                run.Must("tap GlobalMenu.OnQuest", "wait 2");
                Assert.Contains("クエストは現在ご利用いただけません", run.Dump("_SystemPopup"));
                run.Must("click _CenterButtonGroup/_CenterButton", "wait 1", "until SCENE_HOME 30");
                Assert.Equal(2, run.Apis.Count(a => a == "user_home"));
            }
            // A closed user_quest answer on the group list shows its popup; its button reloads the
            // quest scene with a second map request and shows the map.
            using (var run = List("user_quest=closed"))
            {
                Assert.Contains("このクエストは終了しました", run.Dump("_SystemPopup"));
                run.Must("click _CenterButtonGroup/_CenterButton", "wait 1", "until SCENE_QUEST 30", "wait 1");
                Assert.Equal(2, run.Apis.Count(a => a == "user_quest_map"));
                Assert.Contains("_QuestMapView", run.Dump("SCENE_QUEST"));
            }
        }

        [Fact]
        public void J7_SupportSetupSendsTheSlotsElementAndTheChosenUnit()
        {
            using var run = Home();
            run.Must("tap GlobalMenu.OnProfile", "until SCENE_PROFILE 30", "wait 1", "tap ProfileView.OnSupportCharacterPanelOpen", "wait 1");
            // Slot 0 holds a level 30 unit and slot 1 is empty.
            Assert.Contains("_levelText text=\"30\"", run.Dump("_supportCharaObjectList[0]"));
            Assert.DoesNotContain("_levelText", run.Dump("_supportCharaObjectList[1]"));

            run.Must("tap _supportCharaObjectList[1]:SupportCharacterSelectPanel.OnTapPanel", "wait 0.5");
            Assert.Contains("unit_name text=\"ハルト\"", run.Dump("SupportCharacterView/_contents"));
            // Toggle 0 in the list picks ハルト; setting sends attribute_id 2 with unit 100201, and
            // slot 1 then shows level 25.
            run.Must("click _contents/0/toggle", "wait 0.5", "tap SupportCharacterView.OnSetButton", "wait 1");
            Assert.Equal(("2", "100201"), (Sent(run, "user_friend_unit")["attribute_id"], Sent(run, "user_friend_unit")["unit_id"]));
            Assert.Contains("_levelText text=\"25\"", run.Dump("_supportCharaObjectList[1]"));
        }

        [Fact]
        public void J8_AnyPartyEditedInTheDeckSceneFightsItsResultListsItsUnitsAndTheRewardStaysInTheHeader()
        {
            using var run = Home();
            // CurrentDeckChange 1 selects the party later sent as deck_id 2; its slot 0 gets list
            // item 6 and slot 1 item 1.
            run.Must("tap GlobalMenu.OnParty", "until SCENE_DECK 30", "tap DeckSceneManager.CurrentDeckChange 1",
                "tap DeckView.OnOpneListView 0", "click unitItemViewCtrl/6/toggle", "tap DeckSceneManager.SetUnit", "wait 1",
                "tap DeckView.OnOpneListView 1", "click unitItemViewCtrl/1/toggle", "tap DeckSceneManager.SetUnit", "wait 1",
                "tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1", "tap _QuestMapPointerButton(Clone)#1:QuestMapPointerButton.OnClickButton", "wait 1",
                "tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5");
            var party = run.Dump("_QuestPartySelectView");
            Assert.Contains("PARTY</size> 2", party);
            Assert.Matches("\"10\"[^\"]*\"35\"", party);

            run.Must("tap QuestPartySelectView.OnClickToBattle", "until SCENE_BATTLE 30", "wait 8", "tap BattleCommondView.OnMenu", "wait 0.5");
            Assert.Equal("2", Sent(run, "user_quest_start")["deck_id"]);
            // The names between the character header and the monster header are the party's: カイ
            // and ヒナタ only.
            var names = run.Dump("_BattleMenuView").Split('\n').Where(l => l.Contains("_Name text=")).Select(l => l.Split('"')[1]);
            Assert.Equal(new[] { "■キャラクター", "カイ", "ヒナタ", "■モンスター" }, names.Take(4));

            // Full auto and 200 seconds carry the battle to its result screen.
            run.Must("tap BattleCommondView.MenuClose", "wait 0.5", "tap BattleCommondView.OnAutoBattle true", "wait 0.5", "tap BattleCommondView.OnAutoActiveSkill true",
                "wait 0.5", "tap BattleCommondView.OnAutoSpSkill true", "wait 0.5", "tap BattleCommondView.OnAttack", "wait 200");
            // The result's rows are カイ (光) and ヒナタ (火), and no other.
            var rows = run.Dump("BattleView/_BattleResultView").Split('\n').Where(l => l.Contains("_Attribute image=")).Select(l => l.Trim());
            Assert.Equal(new[] { "_Attribute image=global_attribute_5", "_Attribute image=global_attribute_1" }, rows);
            run.Must("tap BattleResultView.OnNextResult", "wait 1", "tap BattleResultView.OnNextResult", "until SCENE_QUEST 30", "wait 1");
            // Both the quest scene's header and home's header show rank 13 and gold 15800 after
            // the battle, so the quest end's gains stay across the scene change.
            foreach (var header in new[] { run.Dump("CommonHeader"), run.Must("tap CommonMenuView.OnHome", "until SCENE_HOME 30", "dump CommonHeader") })
                Assert.Matches("_PlayerRank text=\"13\"[\\s\\S]*_Gold text=\"15800\"", header);

            // The shipped party 3 (ヒナタ alone) with no support runs its turns.
            run.Must("tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1", "tap _QuestMapPointerButton(Clone)#1:QuestMapPointerButton.OnClickButton", "wait 1",
                "tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5",
                "tap QuestPartySlider.OnClickRightArrow", "tap QuestPartySelectView.OnClickToBattle", "until SCENE_BATTLE 30", "wait 8");
            // The slider started on party 2, the last one used, so one right tap gives deck 3;
            // with no support, unit_id is 0.
            Assert.Equal(("3", "0"), (Sent(run, "user_quest_start")["deck_id"], Sent(run, "user_quest_start")["unit_id"]));
            // One turn of this one-unit party reaches the command display, and no exception
            // appears anywhere in the run's output.
            Assert.Contains("TurnDisplayFinish", run.Must("tap BattleCommondView.OnAttack", "wait 10"));
            Assert.DoesNotContain("Exception", run.Output);
        }
    }
}
