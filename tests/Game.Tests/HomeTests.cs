/*
 * Checks the home screen through scripted sessions as a returning player. Home starts a PlayerRun
 * with any extra server variants and walks from the title into the home; tests then read the
 * header, banners, login bonus, news and menus through Dump and check server calls through Apis.
 * Tests whose variant keeps the normal home from appearing build their own PlayerRun. No random
 * seed is set here.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_HOME: header, banners, login bonus, news, and the global menu.</summary>
    public class HomeTests
    {
        static PlayerRun Home(params string[] variants)
        {
            // The returning-device variant comes first, then the caller's.
            var run = new PlayerRun(new[] { "user_device=returning" }.Concat(variants).ToArray());
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30");
            return run;
        }

        [Fact]
        public void J1_HeaderShowsThePlayerAndTheStaminaCountsDown()
        {
            using var run = Home();
            var header = run.Dump("CommonHeader");
            // Paid and free core are shown apart: 50 paid and 300 free.
            foreach (var shown in new[] { "_PlayerRank text=\"12\"", "_UserName text=\"アオイ\"", "_Gold text=\"15000\"", "_ChargeCount text=\"有償 : 50\"", "_FreeCount text=\"無償 : 300\"", "_Ap text=\"45<size=32>/60</size>\"" })
                Assert.Contains(shown, header);
            var before = run.Dump("CommonHeader/_ApTime");
            run.Must("wait 2");
            // The stamina timer text must change within two seconds.
            Assert.NotEqual(before, run.Dump("CommonHeader/_ApTime"));
            // Lines indented by exactly two spaces are direct children of the banner content, one
            // per banner.
            Assert.Equal(3, run.Dump("_BannerContent").Split('\n').Count(l => l.StartsWith("  ") && !l.StartsWith("   ")));
        }

        [Fact]
        public void J2_ChangedContentsSendThePlayerBackToTheTitle()
        {
            using var run = new PlayerRun("user_device=returning", "user_home=updated");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30");
            // Changed contents show a popup instead of the home view, and confirming it goes back
            // to the title.
            Assert.Contains("ファイルの更新がありました", run.Dump("_SystemPopup"));
            Assert.DoesNotContain("_HomeView", run.Dump("SCENE_HOME"));
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_START 10");
        }

        [Fact]
        public void J3_LoginBonusShowsItsPanelsBeforeTheHome()
        {
            using var run = Home("user_home=bonus");
            var keep = run.Dump("_LoginBonusView");
            Assert.Contains("_LoginKeepBonusPanel", keep);
            // The keep-bonus group holds seven items, and the home view waits until the panels are
            // done.
            Assert.Equal(7, run.Dump("_itemKeepBonusGroup").Split('\n').Count(l => l.StartsWith("  LoginKeepBonusItem")));
            Assert.DoesNotContain("_HomeView", run.Dump("SCENE_HOME"));

            run.Must("tap LoginBonusView.onTapToLoginKeepBonus", "wait 0.5");
            // The next panel shows 12 friend supports, 7 more to the reward, and a slider at 0.3.
            Assert.Contains("_supportNumberText text=\"12回\"", run.Dump("_LoginBonusView"));
            Assert.Contains("あと7回フレンドをサポートすると報酬GET!!", run.Dump("_LoginBonusView"));
            Assert.Contains("slider=0.3", run.Dump("_LoginBonusView"));

            run.Must("tap LoginBonusView.onTapToHome", "wait 0.5");
            Assert.Contains("_HomeView", run.Dump("SCENE_HOME"));
            Assert.DoesNotContain("_LoginBonusView", run.Dump("SCENE_HOME"));
        }

        [Fact]
        public void J3_ALoginBonusGroupWithoutItemsIsPassedOver()
        {
            using var run = Home("user_home=emptybonus");
            // The empty bonus group is skipped, so the view opens straight on the support panel.
            Assert.Contains("_supportNumberText text=\"12回\"", run.Dump("_LoginBonusView"));
            run.Must("tap LoginBonusView.onTapToHome", "wait 0.5");
            Assert.Contains("_HomeView", run.Dump("SCENE_HOME"));
        }

        /// <summary>
        /// Takes the pointer lines that have a toggle and finds the one that is on; this gives -1
        /// if none is on.
        /// </summary>
        static int ShownBanner(PlayerRun run)
            => run.Dump("_PointerGroup").Split('\n').Where(l => l.Contains("toggle=")).ToList().FindIndex(l => l.Contains("toggle=on"));

        [Fact]
        public void J4_BannersMoveByHandAndByThemselvesAndFollowTheirLink()
        {
            using var run = Home();
            Assert.Equal(0, ShownBanner(run));
            // After 5.1 seconds the banners move on by themselves, 0 to 1.
            run.Must("wait 5.1");
            Assert.Equal(1, ShownBanner(run));
            run.Must("tap HomeView.OnMoveNextBanner");
            Assert.Equal(2, ShownBanner(run));
            run.Must("tap HomeView.OnMoveNextBanner");
            // Next from the last banner wraps to the first, 2 to 0, and previous wraps back, 0 to
            // 2.
            Assert.Equal(0, ShownBanner(run));
            run.Must("tap HomeView.OnMovePrevBanner");
            Assert.Equal(2, ShownBanner(run));

            int before = run.Apis.Length;
            run.Must("tap _BannerContent/2:HomeBannerPanel.OnTapToScene", "wait 1.5");
            // The call at the old count is the first made after the tap; banner 2 links to the
            // gacha list.
            Assert.Equal("user_gacha_list", run.Apis[before]);
        }

        [Fact]
        public void J5_NewsListsEachTabAndShowsADetail()
        {
            using var run = Home();
            run.Must("tap HomeView.OnNews", "wait 1");
            Assert.Equal(1, run.Apis.Count(a => a == "user_news"));
            // The first tab lists its headlines but not the shop entry.
            var list = run.Dump("_panelContensObject");
            Assert.Contains("メンテナンスのお知らせ", list);
            Assert.Contains("アップデートのお知らせ", list);
            Assert.DoesNotContain("ショップ更新", list);

            run.Must("tap _panelContensObject/1:NewsPanel.OnPanelTap", "wait 1");
            // The detail joins the date, the title in a size tag and the body, split by line
            // breaks.
            Assert.Contains("2026/12/08\\n<size=70>アップデートのお知らせ</size>\\n\\n新しい機能を追加しました。", run.Dump("_textDetailPanelObject"));

            run.Must("tap NewsView.OnShopInformationButton", "wait 1");
            Assert.Contains("ショップ更新", run.Dump("_panelContensObject"));
            run.Must("tap NewsView.OnEventCanpaignButton", "wait 1");
            Assert.Contains("お知らせはありません", run.Dump("_emptyListMessage"));
            // Switching tabs reuses the loaded news, so user_news is still asked only once.
            Assert.Equal(1, run.Apis.Count(a => a == "user_news"));
        }

        [Fact]
        public void J5_NewsOpenedAgainStillShowsItsHeadlineTab()
        {
            using var run = Home();
            for (int i = 0; i < 10; i++) run.Must("tap HomeView.OnNews", "wait 1", "click CommonMenuView/_BackButton", "wait 1");
            // Must returns the run's output; reopening after ten open-and-close rounds must show
            // no exception when the headline tab is chosen.
            Assert.DoesNotContain("Exception", run.Must("tap HomeView.OnNews", "wait 1", "tap NewsView.OnHeadLineBannerButton", "wait 1"));
        }

        [Fact]
        public void J5_AnEmptyNewsListSaysSo()
        {
            using var run = Home("user_news=empty");
            run.Must("tap HomeView.OnNews", "wait 1", "tap NewsView.OnHeadLineBannerButton", "wait 1");
            // An empty list shows its message instead of panels.
            Assert.Contains("お知らせはありません", run.Dump("_emptyListMessage"));
        }

        [Theory]
        [InlineData("OnQuest", "user_quest_map")]
        [InlineData("OnEvent", "user_quest_event")]
        [InlineData("OnSpQuest", "user_quest_event")]
        [InlineData("OnParty", "user_deck")]
        [InlineData("OnCustom", "user_strength")]
        [InlineData("OnGacha", "user_gacha_list")]
        [InlineData("OnShop", "user_gacha_list")]
        [InlineData("OnList", "user_list")]
        [InlineData("OnCollection", "user_collection")]
        [InlineData("OnFriend", "user_friend")]
        [InlineData("OnProfile", "user_profile")]
        [InlineData("OnPresent", "user_gift")]
        [InlineData("OnMission", "user_mission")]
        [InlineData("OnHelp", "user_help")]
        public void J6_EachMenuHandlerRequestsItsScene(string handler, string api)
        {
            using var run = Home();
            int before = run.Apis.Length;
            run.Must("tap GlobalMenu." + handler, "wait 1.5");
            // The call at the old count is the first made after the tap; the gacha and shop both
            // ask user_gacha_list, and the event and special quest both ask user_quest_event.
            Assert.Equal(api, run.Apis[before]);
        }

        [Fact]
        public void J6_QuestMenuAndSettingsOpenInPlace()
        {
            using var run = Home();
            run.Must("tap GlobalMenu.OnQuestSelectMenu");
            Assert.Contains("_QuestSelectView", run.Dump("GlobalMenu"));
            run.Must("tap GlobalMenu.OnOption", "wait 1.5");
            Assert.Contains("_OptionView", run.Dump("GlobalMenu"));
            // Settings make no new request: the last call is still user_home and the scene stays
            // the home.
            Assert.Equal("user_home", run.Apis.Last());
            Assert.Contains("SCENE_HOME", run.Run("scene"));
        }

        [Fact]
        public void J7_NameCoreAndStaminaChangedOnOtherScreensShowInTheHeaderAndTheProfile()
        {
            using var run = Home();
            // Renames the player, draws once with the core button, then in a quest uses an item
            // offered for short stamina, and returns home.
            run.Must("tap GlobalMenu.OnProfile", "until SCENE_PROFILE 10", "type _userNameInputField リクト", "tap ProfileView.OnChangeUserNameButton", "wait 1", "click _CenterButtonGroup/_CenterButton",
                "tap GlobalMenu.OnGacha", "until SCENE_GACHA 30", "wait 1", "click _ButtonTypeTwo/_GachaButton1", "wait 0.5", "tap GachaExecView.OnClickOk", "wait 1",
                "tap GachaEffectView.OnClickPush", "wait 0.5", "tap GachaEffectView.OnAllSkipEffect", "wait 0.5",
                "tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1", "tap _QuestMapPointerButton(Clone)#1:QuestMapPointerButton.OnClickButton", "wait 1",
                "tap _QuestListButton(Clone)#3:QuestListButton.OnClickButton", "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5", "tap QuestPartySelectView.OnClickToBattle", "wait 0.5",
                "tap _ApShortItem(Clone)#1:QuestApShortItem.OnClickUse", "wait 1", "click _CenterButtonGroup/_CenterButton", "wait 0.5", "tap CommonMenuView.OnHome", "until SCENE_HOME 30");
            var header = run.Dump("CommonHeader");
            // Free core drops 300 to 270; 320 equals the 50 paid plus the 270 free.
            foreach (var shown in new[] { "_UserName text=\"リクト\"", "_Core text=\"320\"", "_FreeCount text=\"無償 : 270\"", "_Ap text=\"55<size=32>/60</size>\"" })
                Assert.Contains(shown, header);
            run.Must("tap GlobalMenu.OnProfile", "until SCENE_PROFILE 10", "tap ProfileView.OnShowCoreListPanel");
            // The profile's core list shows the same 320.
            Assert.Contains("合計：320", run.Dump("_coreDetailDescriptionText"));
            run.Must("tap ProfileView.OnDisableListPanel", "tap ProfileView.OnShowGachaListPanel", "wait 1");
            // The first entry of the profile's gacha list is the drawn gacha's title.
            Assert.Contains("_titleText text=\"スペシャルガチャ\"", run.Dump("_contents/0"));
        }
    }
}
