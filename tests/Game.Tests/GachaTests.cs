/*
 * Drives the gacha screen through scripted player sessions and checks what it shows and which
 * server calls it makes. Most tests start from OpenGacha, which builds a PlayerRun as a returning
 * player with a fixed random seed and walks from the title through the home into the gacha; the
 * variants passed in pick server answers. Each test then sends tap, click and wait commands
 * through Must, reads the UI tree as text through Dump, and checks the call names in Apis or the
 * file paths in Fetched. Count counts literal matches in a dump, mainly to count cloned cards and
 * icons.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_GACHA: the group list, draws and their effect, paid draws, rates, the box and the select-unit gacha.</summary>
    public class GachaTests
    {
        /// <summary>A returning player at home opens the gacha from the global menu. The draws' random
        /// starts from a seed (STANDIN_RANDOM_SEED) whose first ten draws hold Rs, an SR and an SSR, ミナト,
        /// the sixth, and whose first draw takes a 6 % SSR.</summary>
        static PlayerRun OpenGacha(params string[] variants)
        {
            // The environment variable is process-wide, so it is set only around the PlayerRun
            // constructor and cleared right after, which keeps runs built later without OpenGacha
            // from starting with this seed.
            System.Environment.SetEnvironmentVariable("STANDIN_RANDOM_SEED", "862");
            // The caller's variants come first and the returning-device variant is appended last.
            var run = new PlayerRun(variants.Append("user_device=returning").ToArray());
            System.Environment.SetEnvironmentVariable("STANDIN_RANDOM_SEED", null);
            // Waits on the title, starts, waits up to 30 for the home scene, opens the gacha,
            // waits up to 30 for its scene, then one more second so the list has loaded before any
            // test reads it.
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnGacha", "until SCENE_GACHA 30", "wait 1");
            return run;
        }

        /// <summary>
        /// Regex.Escape makes the part match literally, so the parentheses in
        /// "_ResultCardItem(Clone)" are not read as a group; matches do not overlap.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void J1_ListShowsTheGroupsAndABannerShowsItsDrawButtonsWithCostAndHolding()
        {
            using var run = OpenGacha();
            var list = run.Dump("_ListBannerContent");
            // The list must hold the four groups these tests open: 100001 and 100004 are core
            // draws, 100002 is the box, 100003 is the select-unit gacha.
            Assert.All(new[] { "100001", "100002", "100003", "100004" }, id => Assert.Contains(id, list));
            var first = run.Dump("_ButtonTypeTwo");
            // The first banner's two-button layout shows the ten-draw cost of 300 and the 350 core
            // held, which the later confirm text turns into 350 -> 50.
            Assert.Contains("_CostCount2 text=\"300CORE\"", first);
            Assert.Contains("_ItemCount1 text=\"350\"", first);

            run.Must("tap 100002:GachaListBanner.OnClick", "wait 1");
            var box = run.Dump("_ButtonTypeTwo");
            // The box banner shows a cost in 枚, 12 of that item held, and 37 prizes left, the same
            // 37 its box view reports.
            Assert.Contains("_CostCount2 text=\"10枚\"", box);
            Assert.Contains("_ItemCount1 text=\"12\"", box);
            Assert.Contains("_CountStatus text=\"37\"", box);

            // Returning to a banner already shown must not ask user_gacha again, so the call count
            // taken here is compared after the tap.
            int asked = run.Apis.Count(a => a == "user_gacha");
            run.Must("tap 100001:GachaListBanner.OnClick", "wait 1");
            Assert.Equal(asked, run.Apis.Count(a => a == "user_gacha"));
            Assert.Contains("_CostCount2 text=\"300CORE\"", run.Dump("_ButtonTypeTwo"));
        }

        [Fact]
        public void J1_ADrawButtonTheServerDisabledIsOnAgainForTheNextBanner()
        {
            // The disabled variant turns the second banner's draw button off; the test checks that
            // the state does not carry over to the first banner.
            using var run = OpenGacha("user_gacha=disabled");
            run.Must("tap 100002:GachaListBanner.OnClick", "wait 1");
            Assert.Contains("button=off", run.Dump("_ButtonTypeTwo/_GachaButton2"));
            run.Must("tap 100001:GachaListBanner.OnClick", "wait 1", "click _ButtonTypeTwo/_GachaButton2", "wait 0.5");
            // The click only opens the confirm if the button is on again.
            Assert.Contains("CORE 350 -> 50", run.Dump("_AttentionText"));
        }

        [Fact]
        public void J2_TenDrawPlaysTheEffectShowsEveryPrizeAndTheCoreSpent()
        {
            using var run = OpenGacha();
            run.Must("click _ButtonTypeTwo/_GachaButton2", "wait 0.5");
            // The confirm shows the core before and after the draw: 350 held minus the 300 cost
            // gives 50.
            Assert.Contains("CORE 350 -> 50", run.Dump("_AttentionText"));
            run.Must("tap GachaExecView.OnClickOk", "wait 1");
            // The draw is sent only after OK, as the last call.
            Assert.Equal("user_gacha_exec", run.Apis.Last());
            Assert.Contains("_Core text=\"50\"", run.Dump("_Core"));

            // Seventy seconds lets the whole ten-draw effect play without any skip.
            run.Must("tap GachaEffectView.OnClickPush", "wait 70");
            var end = run.Dump("_GachaEffectView");
            Assert.Contains("_TapAreaToResult", end);
            Assert.Contains("_CenterCardWeaponName text=\"ブロードソード\"", end);
            run.Must("tap GachaEffectView.OnClickToGachaResult", "wait 0.5");
            var grid = run.Dump("_GachaResultView");
            // Each prize is one cloned card, so a ten-draw gives ten.
            Assert.Equal(10, Count(grid, "_ResultCardItem(Clone)"));
            Assert.All(new[] { "rare_4", "rare_3", "rare_2" }, r => Assert.Contains(r, grid));
            // Every file fetched under 30/100 must be one the server holds.
            Assert.DoesNotContain(run.Fetched, f => f.StartsWith("30/100") && !run.Server.Files.ContainsKey(f));

            run.Must("tap GachaResultView.OnClickToDetail", "wait 0.5");
            Assert.Contains("ミナトだ。", run.Dump("_UnitComment"));
            // Two taps pass the first-unit view, then the screen returns to the gacha, where the
            // holding now reads the 50 left.
            run.Must("tap GachaFirstUnitView.OnClick", "wait 0.5", "tap GachaFirstUnitView.OnClick", "until SCENE_GACHA 10", "wait 1");
            Assert.Contains("_ItemCount1 text=\"50\"", run.Dump("_ButtonTypeTwo"));
        }

        [Fact]
        public void J2_SkipsCarryTheEffectOnToTheResults()
        {
            using var run = OpenGacha();
            run.Must("click _ButtonTypeTwo/_GachaButton2", "wait 0.5", "tap GachaExecView.OnClickOk", "wait 1", "tap GachaEffectView.OnClickPush", "wait 1.5");
            // Skipping ends the current draw's effect on its card, the same card the unskipped run
            // ended on.
            run.Must("tap GachaEffectView.OnClickEffectSkip", "wait 1.5");
            Assert.Contains("_CenterCardWeaponName text=\"ブロードソード\"", run.Dump("_GachaEffectView"));
            // The sixth draw, ミナト (SSR), ends on the rainbow background (_Bg3), the SR ソラ, the eighth, on the red one (_Bg4).
            for (int i = 0; i < 5; i++) run.Must("tap GachaEffectView.OnClickToNextGacha", "wait 0.5", "tap GachaEffectView.OnClickEffectSkip", "wait 1.5");
            // After five more next-and-skip rounds the shown draw is the sixth, 1 + 5.
            var ssr = run.Dump("_GachaEffectView");
            Assert.Contains("ミナト", ssr);
            // The two-space indent and the newline match a line naming exactly _Bg3 at one level
            // under the effect view, not a longer name.
            Assert.Contains("  _Bg3\n", ssr);
            Assert.DoesNotContain("_Bg4", ssr);
            // Two more rounds reach the eighth draw.
            for (int i = 0; i < 2; i++) run.Must("tap GachaEffectView.OnClickToNextGacha", "wait 0.5", "tap GachaEffectView.OnClickEffectSkip", "wait 1.5");
            Assert.Contains("  _Bg4\n", run.Dump("_GachaEffectView"));
            // Skipping all removes the effect view from the scene and goes straight to the full
            // ten-card grid.
            run.Must("tap GachaEffectView.OnAllSkipEffect", "wait 0.5");
            Assert.DoesNotContain("_GachaEffectView", run.Dump("SCENE_GACHA"));
            Assert.Equal(10, Count(run.Dump("_GachaResultView"), "_ResultCardItem(Clone)"));
        }

        [Fact]
        public void J3_TooLittleShowsTheShortfallInRedOffersTheShopAndSendsNothing()
        {
            using var run = OpenGacha();
            // The fourth banner uses the _ButtonTypeTwoX layout, whose second button is the core
            // draw.
            run.Must("tap 100004:GachaListBanner.OnClick", "wait 1", "click _ButtonTypeTwoX/_GachaButton2", "wait 0.5");
            var confirm = run.Dump("_GachaExecView");
            // The required amount is wrapped in red when the player holds too little.
            Assert.Contains("<color=red>必要数：100</color>", confirm);
            Assert.Contains("有償 COREが不足しています。", confirm);
            Assert.Contains("_RightShopButton", confirm);
            // With too little core the confirm offers only the shop, so no OK can send a draw.
            Assert.DoesNotContain("_RightOkButton", confirm);
            Assert.DoesNotContain("user_gacha_exec", run.Apis);
        }

        [Fact]
        public void J4_PaidDrawDeclinedByTheStoreShowsTheFailureAndDrawsNothing()
        {
            using var run = OpenGacha();
            // The first button of this layout buys through the store; without an approval the
            // store declines it.
            run.Must("tap 100004:GachaListBanner.OnClick", "wait 1", "click _ButtonTypeTwoX/_GachaButton1", "wait 1");
            Assert.Contains("購入に失敗しました", run.Dump("_SystemPopup"));
            // The loading overlay must be gone after the decline.
            Assert.DoesNotContain("_LoadingGroup", run.Dump("CommonLoading"));
            Assert.DoesNotContain(run.Apis, a => a == "user_gacha_exec" || a == "user_gacha_payment");
        }

        [Fact]
        public void J4_PurchaseTheStoreLetsThroughSendsItsReceiptAndDrawsOnce()
        {
            using var run = OpenGacha();
            run.Must("tap 100004:GachaListBanner.OnClick", "wait 1");
            // The approval covers one purchase and must be given before the click.
            UnityEngine.Purchasing.StandInStore.ApproveNextPurchase();
            run.Must("click _ButtonTypeTwoX/_GachaButton1", "wait 1");
            // The receipt goes out as user_gacha_payment, and the effect opens with no confirm
            // step.
            Assert.Equal("user_gacha_payment", run.Apis.Last());
            Assert.Contains("_TapArea", run.Dump("_GachaEffectView"));

            run.Must("tap GachaEffectView.OnClickPush", "wait 0.5", "tap GachaEffectView.OnAllSkipEffect", "wait 0.5");
            Assert.Equal(10, Count(run.Dump("_GachaResultView"), "_ResultCardItem(Clone)"));
            run.Must("tap GlobalMenu.OnGacha", "until SCENE_GACHA 10", "wait 1");
            // The approval was used by the first purchase, so this one is declined and the payment
            // call count stays at one.
            run.Must("click _ButtonTypeTwoX/_GachaButton1", "wait 1");
            Assert.Contains("購入に失敗しました", run.Dump("_SystemPopup"));
            Assert.Single(run.Apis, a => a == "user_gacha_payment");
        }

        [Fact]
        public void J5_RatesAreListedByRarityAndTheBoxShowsWhatIsLeftUntilItIsReset()
        {
            using var run = OpenGacha();
            run.Must("tap GachaView.OnGachaRate", "wait 0.5");
            var rates = run.Dump("_GachaRateView");
            // The three rarity rates add up to 100: 3 + 12 + 85.
            Assert.Contains("SSR：3.00%　SR：12.00%　R：85.00%", rates);
            // The dump is passed as the failure message so a wrong order shows the whole rate
            // view.
            Assert.True(rates.IndexOf("出現SSRギア") < rates.IndexOf("出現SRギア") && rates.IndexOf("出現SRギア") < rates.IndexOf("出現Rギア"), rates);

            run.Must("tap GachaRateView.OnClickClose", "tap 100002:GachaListBanner.OnClick", "wait 1", "tap GachaView.OnGachaBoxDetail", "wait 0.5");
            // A fresh run holds box 1 with 37 left, as the banner's count showed.
            Assert.Contains("現在のボックス数：1　残アイテム数：37", run.Dump("_GachaBoxView"));
            run.Must("tap GachaBoxView.OnClickClose", "tap GachaView.OnReset", "wait 0.5");
            // Reset first asks for confirmation, naming the box and what is left in it.
            Assert.Contains("1ボックス目　残アイテム数37", run.Dump("_SystemPopup"));
            run.Must("click _RightButtonGroup/_RightButton", "wait 1");
            // The right button confirms and sends user_gacha_reset.
            Assert.Equal("user_gacha_reset", run.Apis.Last());
            Assert.Contains("リセットが完了しました", run.Dump("_SystemPopup"));
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_GACHA 10", "wait 1");
            // After the reset and the reload the banner counts 40 for the new box.
            Assert.Contains("_CountStatus text=\"40\"", run.Dump("_ButtonTypeTwo"));
        }

        [Fact]
        public void J6_ChosenUnitTakesTheWholeRateOfItsRarityAndStaysChosen()
        {
            using var run = OpenGacha();
            // On the select-unit banner the single button opens the unit choice, not a draw.
            run.Must("tap 100003:GachaListBanner.OnClick", "wait 1", "click _ButtonTypeOne/_GachaButton1", "wait 0.5");
            // Three choosable units are shown, and nothing has been drawn.
            Assert.Equal(3, Count(run.Dump("_ListContent"), "_SelectUnitIcon(Clone)"));
            Assert.DoesNotContain("user_gacha_exec", run.Apis);
            run.Must("tap _ListContent/_SelectUnitIcon(Clone):GachaSelectUnitIcon.OnClick", "wait 0.5");
            Assert.Contains("ミナト\\nに決定します", run.Dump("_ConfirmUnitName"));
            // Choosing sends user_gacha_select before the rates are opened.
            run.Must("tap GachaSelectUnitView.OnSelect", "wait 1", "tap GachaView.OnGachaRate", "wait 0.5");
            Assert.Equal("user_gacha_select", run.Apis.Last());
            var rates = run.Dump("_GachaRateView");
            // Dumped text shows a line break as a backslash and n, so the regex needs an escaped
            // backslash; the chosen SSR unit takes the whole 6.00% and the other SSR unit gets
            // 0.00%.
            Assert.Matches("SSR\\\\nミナト\"\\s+_RateText text=\"6.00%\"", rates);
            Assert.Matches("SSR\\\\nヒナタ\"\\s+_RateText text=\"0.00%\"", rates);

            run.Must("tap GlobalMenu.OnGacha", "until SCENE_GACHA 10", "wait 1");
            // After leaving and reopening the gacha the chosen unit's frame is still shown.
            Assert.Contains("_SelectUnitFrame", run.Dump("_GachaView"));
        }

        [Fact]
        public void J6_PickupArrowsCycleThePickups()
        {
            using var run = OpenGacha();
            // Three moves left and one back right: the last move returns to a pickup already
            // shown, so only three images are fetched.
            run.Must("tap GachaView.OnLeftArrow", "wait 0.5", "tap GachaView.OnLeftArrow", "wait 0.5", "tap GachaView.OnLeftArrow", "wait 0.5", "tap GachaView.OnRightArrow", "wait 0.5");
            // Keeps fetched paths under 10/ that the server's files lack and takes the second path
            // segment, the pickup id.
            var shown = run.Fetched.Where(f => f.StartsWith("10/") && !run.Server.Files.ContainsKey(f)).Select(f => f.Split('/')[1]);
            // Each pickup's image is fetched the first time it shows, then read from its unit's folder.
            Assert.Equal(new[] { "100401", "100601", "100301" }, shown);
        }

        [Fact]
        public void ListClosedByTheServerSaysWhyAndGoesBackHome()
        {
            // Built without OpenGacha, so no seed; the variant closes the gacha list.
            using var run = new PlayerRun("user_device=returning", "user_gacha_list=closed");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnGacha", "wait 2");
            Assert.Contains("ただいまガチャはご利用いただけません", run.Dump("_SystemPopup"));
            // Confirming the popup returns to the home.
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_HOME 10");
        }

        [Fact]
        public void DrawOfAReplacedGachaSaysSoAndReloadsTheList()
        {
            // The variant answers the draw as replaced by a newer gacha.
            using var run = OpenGacha("user_gacha_exec=replaced");
            run.Must("click _ButtonTypeTwo/_GachaButton1", "wait 0.5", "tap GachaExecView.OnClickOk", "wait 1");
            Assert.Contains("ガチャの内容が更新されました", run.Dump("_SystemPopup"));
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_GACHA 10");
            // One list call on opening and one on the reload after the popup make two.
            Assert.Equal(2, run.Apis.Count(a => a == "user_gacha_list"));
        }

        [Fact]
        public void J7_SelectGachaDrawsTheChosenUnitAndTheBoxLosesWhatItGives()
        {
            using var run = OpenGacha();
            // Chooses a unit, then draws once with the single button and opens the first drawn
            // unit's detail.
            run.Must("tap 100003:GachaListBanner.OnClick", "wait 1", "click _ButtonTypeOne/_GachaButton1", "wait 0.5", "tap _ListContent/_SelectUnitIcon(Clone):GachaSelectUnitIcon.OnClick", "wait 0.5",
                "tap GachaSelectUnitView.OnSelect", "wait 1", "click _ButtonTypeOne/_GachaButton1", "wait 0.5", "tap GachaExecView.OnClickOk", "wait 1",
                "tap GachaEffectView.OnClickPush", "wait 0.5", "tap GachaEffectView.OnAllSkipEffect", "wait 0.5", "tap GachaResultView.OnClickToDetail", "wait 0.5");
            // The drawn unit is the chosen one.
            Assert.Contains("ミナトだ。", run.Dump("_UnitComment"));

            // Draws once on the box banner, reopens the gacha, and opens the box view.
            run.Must("tap GachaFirstUnitView.OnClick", "wait 0.5", "tap GachaFirstUnitView.OnClick", "until SCENE_GACHA 10", "wait 1", "tap 100002:GachaListBanner.OnClick", "wait 1",
                "click _ButtonTypeTwo/_GachaButton1", "wait 0.5", "tap GachaExecView.OnClickOk", "wait 1", "tap GachaEffectView.OnClickPush", "wait 0.5", "tap GachaEffectView.OnAllSkipEffect", "wait 0.5",
                "tap GlobalMenu.OnGacha", "until SCENE_GACHA 10", "wait 1", "tap 100002:GachaListBanner.OnClick", "wait 1", "tap GachaView.OnGachaBoxDetail", "wait 0.5");
            var box = run.Dump("_GachaBoxView");
            // One draw takes the box from 37 to 36 left.
            Assert.Contains("残アイテム数：36", box);
            Assert.Contains("_RateText text=\"31/34\"", box);
        }
    }
}
