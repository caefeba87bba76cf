/*
 * Covers the shop inside SCENE_GACHA, the present box and the missions. Enter builds a returning
 * player's run and opens a scene through a GlobalMenu handler. Tests then tap views and list items
 * by clone index and assert on dumps, popups and the requests sent. Two tests follow values across
 * scenes: tickets bought in the shop show up in a gacha's held count, and gold from a purchase and
 * from a present both reach the header.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop (in SCENE_GACHA), the present box and the missions.</summary>
    public class ShopPresentMissionTests
    {
        /// <summary>
        /// handler is a GlobalMenu method name and scene is the scene that handler must reach.
        /// </summary>
        static PlayerRun Enter(string handler, string scene)
        {
            var run = new PlayerRun("user_device=returning");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu." + handler, "until " + scene + " 20");
            return run;
        }

        [Fact]
        public void J1_ShopShowsHeldAgainstPriceAndBuysWithItems()
        {
            using var run = Enter("OnShop", "SCENE_GACHA");
            Assert.Contains("■ CORE", run.Dump("_ShopGroupTitle"));
            // The #2 suffix picks the second cloned group button and the trailing 2 is passed to
            // its OnClick.
            run.Must("tap _ShopGroupButtonParent/_ShopGroupButton(Clone)#2:ShopGroupButton.OnClick 2", "wait 0.4");
            var items = run.Dump("_ShopItemParent");
            Assert.Contains("ガチャチケット", items);
            // CORE×1 does not appear in this group's list.
            Assert.DoesNotContain("CORE×1", items);

            run.Must("tap _ShopItemParent/_ShopItem(Clone)#2:ShopListItem.OnClick", "wait 0.4");
            // 350 held against a price of 500 is shown in red, and the disabled OK button is
            // shown.
            Assert.Contains("<color=red>350</color> / 500", run.Dump("_BuyItemRequiredCount"));
            Assert.Contains("_ButtonDisableOk", run.Dump("_ShopExecView"));

            run.Must("tap ShopExecView.OnClickCancel", "wait 0.4", "tap _ShopItemParent/_ShopItem(Clone)#1:ShopListItem.OnClick", "wait 0.4");
            // Item #1 costs 50, which 350 covers, so the purchase can go ahead.
            Assert.Contains("\"350 / 50\"", run.Dump("_BuyItemRequiredCount"));
            run.Must("tap ShopExecView.OnClickOk", "wait 1");
            Assert.Equal("user_shop_buy", run.Apis.Last());
            Assert.Contains("購入が完了しました", run.Dump("_SystemPopup/_BodyText"));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.4");
            // Core drops from 350 to 300 after the 50-core purchase.
            Assert.Contains("\"300\"", run.Dump("_Core"));
        }

        [Fact]
        public void TicketsBoughtInTheShopAddToTheBoxGachasHeldCountWhichADrawLowers()
        {
            using var run = Enter("OnShop", "SCENE_GACHA");
            run.Must("tap _ShopGroupButtonParent/_ShopGroupButton(Clone)#2:ShopGroupButton.OnClick 2", "wait 0.4");
            // Each pass buys item #1 once and closes the completion popup.
            for (int i = 0; i < 2; i++)
                run.Must("tap _ShopItemParent/_ShopItem(Clone)#1:ShopListItem.OnClick", "wait 0.4", "tap ShopExecView.OnClickOk", "wait 1", "click _CenterButtonGroup/_CenterButton", "wait 0.4");
            // The same open sequence is reused after the draw so both counts are read from the
            // same view.
            var open = new[] { "tap GlobalMenu.OnGacha", "until SCENE_GACHA 10", "wait 1", "tap 100002:GachaListBanner.OnClick", "wait 1" };
            run.Must(open);
            Assert.Contains("_ItemCount1 text=\"14\"", run.Dump("_ButtonTypeTwo"));

            run.Must("click _ButtonTypeTwo/_GachaButton1", "wait 0.5", "tap GachaExecView.OnClickOk", "wait 1", "tap GachaEffectView.OnClickPush", "wait 0.5", "tap GachaEffectView.OnAllSkipEffect", "wait 0.5");
            run.Must(open);
            // One draw lowers the held count by one, from 14 to 13.
            Assert.Contains("_ItemCount1 text=\"13\"", run.Dump("_ButtonTypeTwo"));
        }

        [Fact]
        public void J2_BuyingWithMoneyGoesToBillingWhichAnswersNotPaid()
        {
            using var run = Enter("OnShop", "SCENE_GACHA");
            int sent = run.Apis.Length;
            // Without a #n suffix the tap goes to the first cloned item.
            run.Must("tap _ShopItemParent/_ShopItem(Clone):ShopListItem.OnClick", "wait 1");
            Assert.Contains("購入に失敗しました", run.Dump("_SystemPopup/_BodyText"));
            // The failed purchase adds no request to the server.
            Assert.Equal(sent, run.Apis.Length);
        }

        [Fact]
        public void J3_PresentsListByTabAndClaimingShowsWhatCameAndWhatDidNot()
        {
            using var run = Enter("OnPresent", "SCENE_PRESENT");
            // The default tab shows the time-limited present but not 強化素材×3, which appears under
            // tab 0.
            var limited = run.Dump("_contentsObject");
            Assert.Contains("ログインボーナス\\nゴールド×5000\\n2026/12/31 23:59", limited);
            Assert.DoesNotContain("強化素材×3", limited);
            run.Must("tap PresentView.OnChangeTabButton 0", "wait 0.4");
            Assert.Contains("強化素材×3", run.Dump("_contentsObject"));

            run.Must("tap PresentView.OnChangeTabButton 1", "wait 0.4", "tap PresentView.OnSendAllGetApi", "wait 1");
            Assert.Equal("user_gift_get", run.Apis.Last());
            Assert.Contains("ゴールド×5000\\nジェム×50", run.Dump("_receiveCheckText"));
            // Closing the first popup shows the second, listing what was held back by the cap.
            run.Must("tap PresentView.OnTapPopupCheckCloseButton");
            Assert.Contains("所持上限のため受け取れませんでした", run.Dump("_receiveCheckText"));
            Assert.Contains("ロングソード", run.Dump("_receiveCheckText"));

            // Claiming the only tab 0 present leaves that tab empty, and tab 2 then lists the
            // claimed present.
            run.Must("tap PresentView.OnChangeTabButton 0", "wait 0.4", "tap _contentsObject/0:PresentPanel.OnTapPanel", "wait 1", "tap PresentView.OnChangeTabButton 0", "wait 0.4");
            Assert.Contains("プレゼントはありません", run.Dump("_emptyListText"));
            run.Must("tap PresentView.OnChangeTabButton 2", "wait 0.4");
            Assert.Contains("強化素材×3", run.Dump("_contentsObject"));
        }

        [Fact]
        public void J4_SerialCodeSendsOnlyACodeAndShowsTheAnswer()
        {
            using var run = Enter("OnPresent", "SCENE_PRESENT");
            // Sending with an empty field makes no user_serial_entry request.
            run.Must("tap PresentView.OnChangeTabButton 3", "wait 0.4", "tap PresentView.OnSerialCodeSendButton", "wait 0.5");
            Assert.DoesNotContain("user_serial_entry", run.Apis);

            run.Must("type _serialCodeInputField WRONG", "tap PresentView.OnSerialCodeSendButton", "wait 1");
            Assert.Contains("シリアルコードが正しくありません", run.Dump("_SystemPopup/_BodyText"));
            // The field is typed again after the error popup is closed, and the correct code's
            // reward appears in the present list.
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.4", "type _serialCodeInputField STANDIN2026", "tap PresentView.OnSerialCodeSendButton", "wait 1");
            Assert.Contains("報酬を受け取りました", run.Dump("_SystemPopup/_BodyText"));
            Assert.Contains("ジェム×100", run.Dump("_contentsObject"));
        }

        [Fact]
        public void J5_MissionsShowProgressAndGiveTheirRewards()
        {
            using var run = Enter("OnMission", "SCENE_MISSION");
            var list = run.Dump("MissionView/_contentsObject");
            // Progress 2 of 5 is shown with the 2 in a size tag.
            Assert.Contains("_rateText text=\"<size=90>2</size>/5\"", list);
            run.Must("tap MissionView/_contentsObject/0:MissionPanel.OnReceiveButton", "wait 1");
            Assert.Contains("ジェム × 50", run.Dump("_missionRewardText"));

            run.Must("tap MissionView.CloseRewardPanel", "tap MissionView.OnDailyButton", "wait 0.4", "tap MissionView.OnGetMissionRewardAll", "wait 2");
            // The count covers every user_mission_reward in the run, including the single receive
            // above.
            Assert.Equal(3, run.Apis.Count(a => a == "user_mission_reward"));
            Assert.Contains("ゴールド × 1000\\nジェム × 5", run.Dump("_missionRewardText"));
            run.Must("tap MissionView.CloseRewardPanel", "wait 0.4", "tap MissionView.OnGetMissionRewardAll", "wait 0.5");
            // A second receive-all with nothing left shows this popup.
            Assert.Contains("受取り可能な報酬がありません", run.Dump("_SystemPopup/_BodyText"));

            // The challenge button of panel 1 leads to a user_strength request.
            run.Must("click _CenterButtonGroup/_CenterButton", "tap MissionView.OnMissionButton", "wait 0.4", "tap MissionView/_contentsObject/1:MissionPanel.OnChallengeButton", "wait 1.5");
            Assert.Equal("user_strength", run.Apis.Last());
        }

        [Fact]
        public void J6_GoldBoughtInTheShopAndClaimedFromThePresentsBothShowInTheHeader()
        {
            using var run = Enter("OnShop", "SCENE_GACHA");
            // Group #3's item #2 raises gold to 25000.
            run.Must("tap _ShopGroupButtonParent/_ShopGroupButton(Clone)#3:ShopGroupButton.OnClick 3", "wait 0.4", "tap _ShopItemParent/_ShopItem(Clone)#2:ShopListItem.OnClick", "wait 0.4",
                "tap ShopExecView.OnClickOk", "wait 1", "click _CenterButtonGroup/_CenterButton", "wait 0.4");
            Assert.Contains("\"25000\"", run.Dump("CommonHeader/_Gold"));
            run.Must("tap GlobalMenu.OnPresent", "until SCENE_PRESENT 20", "tap PresentView.OnChangeTabButton 1", "wait 0.4", "tap _contentsObject/0:PresentPanel.OnTapPanel", "wait 1",
                "tap GlobalMenu.OnMission", "until SCENE_MISSION 20");
            // The header is read after moving on to SCENE_MISSION, so the 5000 from the claimed
            // present must carry across scenes.
            Assert.Contains("\"30000\"", run.Dump("CommonHeader/_Gold"));
        }
    }
}
