/*
 * Drives the list scene end to end: each test builds its own PlayerRun as a returning player,
 * walks from the title to SCENE_LIST, sends tap and click commands, and asserts on text dumps of
 * the object tree and on the requests and saved state the server records. Names pulls the name
 * fields out of a grid dump in display order. Filter reads the open dialog's dump to turn off
 * every toggle that is on before turning on the requested ones, so sorts can be applied one after
 * another on the same run. Saved and WeaponField read the user_list the server has stored.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_LIST: units, gear and items; sorting and filters saved between runs; details,
    /// locking and selling.</summary>
    public class ListTests
    {
        /// <summary>
        /// Each prefix is an object path, a colon, a component name and a trailing dot, so
        /// appending a method name such as OpenFilterDialog gives a complete tap target.
        /// </summary>
        const string Unit = "ListSceneUnitController:ListSceneUnitController.";
        const string Gear = "ListSceneGearController:ListSceneGearController.";
        const string Item = "ListSceneItemController:ListSceneItemController.";
        /// <summary>
        /// Unlike the prefixes above, this is a bare object path: Filter uses it both for the dump
        /// command and as the parent path of each toggle click.
        /// </summary>
        const string UnitFilter = "UnitFilterController/filterController";
        const string Seller = "ListSceneItemController/itemSellController:ItemSellWindowController.";

        /// <summary>
        /// Starts a returning player and leaves the run on SCENE_LIST; the caller still owns the
        /// run and must dispose it.
        /// </summary>
        static PlayerRun OpenList(params string[] variants)
        {
            // The returning entry is appended after the caller's variants, and PlayerRun assigns
            // each key into Server.Variants in order, so a caller's own user_device value would be
            // overwritten by returning.
            var run = new PlayerRun(variants.Append("user_device=returning").ToArray());
            ToList(run);
            return run;
        }

        /// <summary>
        /// Every step goes through Must, so a scene that is never reached fails the test here
        /// rather than in a later assertion.
        /// </summary>
        static void ToList(PlayerRun run)
            => run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnList", "until SCENE_LIST 30");

        /// <summary>The names the grid under a path shows, in its order.</summary>
        static string[] Names(PlayerRun run, string grid)
            => Regex.Matches(run.Dump(grid), "(?m)^ +(?:unit_|item_)?name text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// The (?m) pattern in Names matches only indented lines named name, unit_name or
        /// item_name, so a line such as `  unit_name text="ソラ"` yields ソラ, while other *_name
        /// fields in the dump are skipped.
        /// </summary>
        static string[] UnitNames(PlayerRun run) => Names(run, "ListSceneUnitController/unitItemViewCtrl");

        /// <summary>Opens a sort and filter dialog, turns off what is on, turns on the toggles given
        /// (list[index]) and submits.</summary>
        static void Filter(PlayerRun run, string open, string dialog, params string[] toggles)
        {
            // Opens the dialog first, because its dump is the only source for which toggles are on
            // at the moment.
            var shown = run.Must("tap " + open, "dump " + dialog);
            // The pattern takes names such as toggleModeList[2] followed by toggle=on; \d matches
            // a single digit, so only indices 0 to 9 are found, and clicking each one turns it
            // off.
            var off = Regex.Matches(shown, @"(\w+\[\d\]) toggle=on").Select(m => "click " + dialog + "/" + m.Groups[1].Value);
            // Order matters: all off clicks come before the requested ones, so a toggle that was
            // already on is clicked off and then on again. Example: with toggleModeList[2] on and
            // mode 0 requested, the commands are click .../toggleModeList[2], click
            // .../toggleModeList[0], click .../toggleOrderList[...], then Submit.
            run.Must(off.Concat(toggles.Select(t => "click " + dialog + "/" + t)).Append("tap " + dialog + ":FilterController.Submit").ToArray());
        }

        /// <summary>
        /// Order 0 gives the ascending lists and order 1 the descending ones, as the sort test
        /// below asserts.
        /// </summary>
        static void SortUnits(PlayerRun run, int mode, int order)
            => Filter(run, Unit + "OpenFilterDialog", UnitFilter, $"toggleModeList[{mode}]", $"toggleOrderList[{order}]");

        /// <summary>
        /// Indexing Saved with "user_list" throws if the server has stored no such entry, so call
        /// this only after the list has been loaded.
        /// </summary>
        static JsonObject Saved(PlayerRun run) => run.Server.State.Saved["user_list"].AsObject();

        /// <summary>
        /// Returns null both when no weapon has that user_weapon_id and when the field is absent;
        /// the sell test relies on this to show that a sold weapon is gone.
        /// </summary>
        static string WeaponField(PlayerRun run, string id, string field)
            => Saved(run)["weapon_list"].AsArray().FirstOrDefault(w => (string)w["user_weapon_id"] == id)?[field]?.ToString();

        [Fact]
        public void J1_UnitGridOpensByLevelAndAUnitShowsItsStatsSkillsAndExperience()
        {
            using var run = OpenList();
            // Entering the scene adds exactly one request, user_list, after the three start-up
            // requests, in this order.
            Assert.Equal(new[] { "user_device", "contents_download", "user_home", "user_list" }, run.Apis);
            Assert.Equal(new[] { "ソラ", "ユウキ", "アオイ", "ミナト", "ハルト", "ヒナタ" }, UnitNames(run));
            // The count text gives the number of units held, which matches the six names in the
            // grid.
            Assert.Contains("unitCountText text=\"6\"", run.Dump("ListSceneUnitController"));

            // Cell 2 in the default order is アオイ, whose details are checked below.
            run.Must("click ListSceneUnitController/unitItemViewCtrl/2/toggle");
            // The grid page is gone from the dump while the detail page is open.
            Assert.DoesNotContain("unitPage", run.Dump("ListSceneUnitController"));
            var detail = run.Dump("ListSceneUnitController/detailPage");
            // The numbers tie together: total 1500 is hp 1200 plus atk 300, and the slider value
            // 0.6 is exp 120 divided by exp_max 200.
            foreach (var shown in new[] { "unit_name text=\"アオイ\"", "hp text=\"1200\"", "atk text=\"300\"", "total text=\"1500\"", "exp text=\"120\"",
                "exp_max text=\"200\"", "expSlider slider=0.6", "textBattleName text=\"紅蓮斬\"", "textBattleName text=\"火炎斬り\"", "textCommonDesc text=\"HPアップ\"" })
                Assert.Contains(shown, detail);
        }

        [Fact]
        public void J1_EachSortModeOrdersTheUnitsAscendingAndDescending()
        {
            using var run = OpenList();
            var ascending = new[]
            {
                "ヒナタ ハルト ミナト アオイ ユウキ ソラ", // level
                "ヒナタ ミナト ユウキ ハルト アオイ ソラ", // hp + atk
                "ヒナタ ソラ アオイ ユウキ ミナト ハルト", // attack
                "ミナト ハルト ユウキ ヒナタ アオイ ソラ", // HP
                "ユウキ ハルト アオイ ヒナタ ソラ ミナト", // rarity, then level descending
                "ハルト ユウキ アオイ ヒナタ ソラ ミナト", // max level
                "ソラ アオイ ミナト ハルト ユウキ ヒナタ", // date
            };
            // Modes 0 to 6 are sorted one after another on the same run, so each sort depends on
            // Filter clearing the toggles left on by the previous one.
            for (int mode = 0; mode < ascending.Length; mode++)
            {
                SortUnits(run, mode, 0);
                Assert.Equal(ascending[mode], string.Join(" ", UnitNames(run)));
                SortUnits(run, mode, 1);
                // Descending reverses every mode's ascending list except mode 4. There the rarity
                // groups swap but each same-rarity pair keeps its order: ascending ユウキ ハルト | アオイ
                // ヒナタ | ソラ ミナト becomes ソラ ミナト | アオイ ヒナタ | ユウキ ハルト.
                var descending = mode == 4 ? "ソラ ミナト アオイ ヒナタ ユウキ ハルト" : string.Join(" ", ascending[mode].Split(' ').Reverse());
                Assert.Equal(descending, string.Join(" ", UnitNames(run)));
            }
            // Mode 7 yields one order whichever order toggle is set.
            foreach (var order in new[] { 0, 1 })
            {
                SortUnits(run, 7, order);
                Assert.Equal("ヒナタ ユウキ ミナト ソラ ハルト アオイ", string.Join(" ", UnitNames(run)));
            }
        }

        [Fact]
        public void J1_RarityAndAttributeFiltersKeepOnlyThoseAndAreBackAfterARestart()
        {
            using var run = OpenList();
            // Rarity 4 alone leaves two units, listed by level descending: the reversed level list
            // ソラ ユウキ アオイ ミナト ハルト ヒナタ filtered down to ソラ and ミナト.
            Filter(run, Unit + "OpenFilterDialog", UnitFilter, "togglerRaityList[4]", "toggleModeList[0]", "toggleOrderList[1]");
            Assert.Equal(new[] { "ソラ", "ミナト" }, UnitNames(run));
            // The rarity toggle must be requested again because Filter first turns off everything
            // that is on; adding attribute 3 narrows the list to one unit.
            Filter(run, Unit + "OpenFilterDialog", UnitFilter, "togglerRaityList[4]", "toggleAttributeList[3]", "toggleModeList[0]", "toggleOrderList[1]");
            Assert.Equal(new[] { "ミナト" }, UnitNames(run));
            // The count still shows 6, the number held, not the number the filter leaves.
            Assert.Contains("unitCountText text=\"6\"", run.Dump("ListSceneUnitController"));

            // Restart ends the Host and starts a new one on the same data folder and server, so
            // the filter can only come back from what the first launch saved.
            run.Restart();
            ToList(run);
            Assert.Equal(new[] { "ミナト" }, UnitNames(run));
            var dialog = run.Must("tap " + Unit + "OpenFilterDialog", "dump " + UnitFilter);
            // The dump lists the toggles in the dialog's own order, with order before mode, not in
            // the order they were clicked.
            Assert.Equal(new[] { "togglerRaityList[4]", "toggleAttributeList[3]", "toggleOrderList[1]", "toggleModeList[0]" },
                Regex.Matches(dialog, @"(\w+\[\d\]) toggle=on").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void J2_GearTabListsTheWeaponsFiltersSortsAndShowsOne()
        {
            using var run = OpenList();
            // The gear tab's grid is built by this tap; every gear test does it before anything
            // else.
            run.Must("tap " + Gear + "RefreshRoot");
            Assert.Equal(new[] { "覇王の剣", "紅の斧", "鋼の刀", "光の銃", "蒼の剣", "強化ギア", "風の拳", "雷の銃" }, Names(run, "ListSceneGearController/weaponItemViewCtrl"));
            Assert.Contains("weaponCountText text=\"8\"", run.Dump("ListSceneGearController"));

            // Attribute 3 with mode 2 ascending leaves two weapons.
            Filter(run, Gear + "OpenFilterDialog", "WeaponFilterController/filterController", "toggleAttributeList[3]", "toggleModeList[2]", "toggleOrderList[0]");
            Assert.Equal(new[] { "風の拳", "雷の銃" }, Names(run, "ListSceneGearController/weaponItemViewCtrl"));

            // Cell 1 of the filtered grid is 雷の銃, the second of the two weapons shown.
            run.Must("click ListSceneGearController/weaponItemViewCtrl/1/toggle");
            Assert.DoesNotContain("weaponPage", run.Dump("ListSceneGearController"));
            Assert.Contains("name text=\"雷の銃\"", run.Dump("ListSceneGearController/weaponView"));
            Assert.Contains("weaponInfo", run.Dump("ListSceneGearController"));
        }

        [Fact]
        public void J3_LockingOneWeaponSendsItsLockAndTheGridShowsItLocked()
        {
            using var run = OpenList();
            // Cell 4 in the default gear order is 蒼の剣, whose user_weapon_id is "2", so grid
            // positions and ids differ.
            run.Must("tap " + Gear + "RefreshRoot", "click ListSceneGearController/weaponItemViewCtrl/4/toggle", "tap " + Gear + "OnClickLockWeapon", "wait 1");
            Assert.Equal("user_weapon_lock", run.Apis.Last());
            // The lock is read back from the user_list the server saved, as the string form of the
            // field.
            Assert.Equal("1", WeaponField(run, "2", "lock_flag"));

            // The detail reserves a rebuild; going back to the grid runs it.
            run.Must("click CommonMenuView/_BackButton");
            // The same cell index still holds 蒼の剣 after the rebuild, so locking does not reorder
            // the grid.
            var cell = run.Dump("ListSceneGearController/weaponItemViewCtrl/4");
            Assert.Contains("name text=\"蒼の剣\"", cell);
            Assert.Contains("lock_flg", cell);
            Assert.Contains("lockToggle toggle=on", cell);
        }

        [Fact]
        public void J3_LockModeLocksTheChosenWeaponsAndAsksForAChoiceWithNone()
        {
            using var run = OpenList();
            // Submitting lock mode with nothing chosen brings up the choose-an-item popup and
            // sends no request, so the last request is still user_list.
            run.Must("tap " + Gear + "RefreshRoot", "click ListSceneGearController/allLockToggle", "tap " + Gear + "OnClickLockWeaponAll", "wait 0.5");
            Assert.Contains("アイテムを選択してください", run.Dump("_SystemPopup"));
            Assert.Equal("user_list", run.Apis.Last());

            // Cells 5 and 6 are the weapons with ids "7" and "8", which the saved lock flags are
            // checked against below.
            run.Must("click _CenterButtonGroup/_CenterButton", "click ListSceneGearController/weaponItemViewCtrl/5/toggle", "click ListSceneGearController/weaponItemViewCtrl/6/toggle");
            // The lock-all button changes state once at least one weapon is chosen.
            Assert.Contains("allLockButtonOver", run.Dump("ListSceneGearController"));
            run.Must("tap " + Gear + "OnClickLockWeaponAll", "wait 1");
            Assert.Equal("user_weapon_lock_all", run.Apis.Last());
            Assert.Equal(new[] { "1", "1" }, new[] { "7", "8" }.Select(id => WeaponField(run, id, "lock_flag")));
            Assert.Contains("lockToggle toggle=on", run.Dump("ListSceneGearController/weaponItemViewCtrl/5"));
        }

        [Fact]
        public void J4_SellModeHidesDeckAndLockedGearAndSellsTheAutoSelectionForItsGold()
        {
            using var run = OpenList();
            // Sell mode shrinks the grid from eight weapons to five; 紅の斧, 鋼の刀 and 風の拳 are dropped.
            run.Must("tap " + Gear + "RefreshRoot", "tap " + Gear + "OnClickSellMode true");
            Assert.Equal(new[] { "覇王の剣", "光の銃", "蒼の剣", "強化ギア", "雷の銃" }, Names(run, "ListSceneGearController/weaponItemViewCtrl"));

            // Auto-select option 4 picks nothing from this grid, so submitting brings up the
            // choose-an-item popup.
            run.Must("tap " + Gear + "OnClickAutoSelect", "click SellWeaponAutoSelectWindow/4", "tap SellWeaponAutoSelectWindow.OnSubmit", "wait 0.5");
            Assert.Contains("アイテムを選択してください", run.Dump("_SystemPopup"));

            // After the popup is closed, option 4 is clicked again before option 1 is chosen and
            // submitted.
            run.Must("click _CenterButtonGroup/_CenterButton", "click SellWeaponAutoSelectWindow/4", "tap " + Gear + "OnClickAutoSelect",
                "click SellWeaponAutoSelectWindow/1", "tap SellWeaponAutoSelectWindow.OnSubmit");
            var confirm = run.Dump("ListSceneGearController/weaponConfirmWindow");
            // Option 1 picks 光の銃 and 雷の銃, the two weapons gone after the sale below, for 100 gold
            // in total.
            Assert.Contains("totalSellPriceText text=\"獲得G：100\"", confirm);
            Assert.DoesNotContain("rarityWarningText", confirm);

            run.Must("tap " + Gear + "OnClickSellWeapon", "wait 1");
            Assert.Equal("user_item_sell", run.Apis.Last());
            // Weapon id "4" is no longer in the saved weapon_list, so WeaponField returns null.
            Assert.Null(WeaponField(run, "4", "lock_flag"));
            Assert.Equal(new[] { "覇王の剣", "蒼の剣", "強化ギア" }, Names(run, "ListSceneGearController/weaponItemViewCtrl"));
            // 15100 is the starting 15000 gold (seen unchanged in the refused-sale test) plus the
            // 100 from the sale.
            Assert.Contains("_Gold text=\"15100\"", run.Dump("CommonHeader"));
            Assert.DoesNotContain("weaponConfirmWindow", run.Dump("ListSceneGearController"));
        }

        [Fact]
        public void J4_ConfirmWithNothingChosenAsksForAChoiceAndWarnsForHighRarity()
        {
            using var run = OpenList();
            // Confirming with no selection shows the same popup as lock mode does when nothing is
            // chosen.
            run.Must("tap " + Gear + "RefreshRoot", "tap " + Gear + "OnClickSellMode true", "tap " + Gear + "OnClickConfirmSell", "wait 0.5");
            Assert.Contains("アイテムを選択してください", run.Dump("_SystemPopup"));

            // In the sell-mode grid, cells 0 and 2 are 覇王の剣 and 蒼の剣, together worth 3100 gold; at
            // least one of them triggers the rarity warning.
            run.Must("click _CenterButtonGroup/_CenterButton", "click ListSceneGearController/weaponItemViewCtrl/0/toggle", "click ListSceneGearController/weaponItemViewCtrl/2/toggle", "tap " + Gear + "OnClickConfirmSell");
            var confirm = run.Dump("ListSceneGearController/weaponConfirmWindow");
            Assert.Contains("totalSellPriceText text=\"獲得G：3100\"", confirm);
            Assert.Contains("rarityWarningText", confirm);
        }

        [Fact]
        public void J4_RefusedSaleShowsTheServersMessageAndKeepsTheGear()
        {
            // The refused variant makes the server turn the sale down; the popup shows the
            // server's message, the grid keeps its five weapons and gold stays at 15000.
            using var run = OpenList("user_item_sell=refused");
            run.Must("tap " + Gear + "RefreshRoot", "tap " + Gear + "OnClickSellMode true", "click ListSceneGearController/weaponItemViewCtrl/1/toggle",
                "tap " + Gear + "OnClickConfirmSell", "tap " + Gear + "OnClickSellWeapon", "wait 1");
            Assert.Contains("売却できないアイテムが含まれています", run.Dump("_SystemPopup"));
            Assert.Equal(5, Names(run, "ListSceneGearController/weaponItemViewCtrl").Length);
            Assert.Contains("_Gold text=\"15000\"", run.Dump("CommonHeader"));
        }

        [Fact]
        public void J5_ItemsListByIdAndSellingStepsTheCountBetweenNoneAndAllHeld()
        {
            using var run = OpenList();
            // Cell 2 is 強化の粉; its detail shows five held.
            run.Must("tap " + Item + "OnClickListMode", "click ListSceneItemController/listItemViewCtrl/2");
            Assert.Equal(new[] { "スタミナ回復薬", "ゴールドの欠片", "強化の粉" }, Names(run, "ListSceneItemController/listItemViewCtrl"));
            Assert.Contains("item_count text=\"× 5\"", run.Dump("ListSceneItemController/detailWindow"));

            // Sell mode drops スタミナ回復薬 from the list, so cell 1 now points to 強化の粉.
            run.Must("tap " + Item + "OnClickSellMode", "click ListSceneItemController/listItemViewCtrl/1");
            Assert.Equal(new[] { "ゴールドの欠片", "強化の粉" }, Names(run, "ListSceneItemController/listItemViewCtrl"));
            // One Decrement from the opening count shows 5, the number held, so stepping down
            // wraps to all held.
            run.Must("tap " + Seller + "Decrement");
            Assert.Contains("sellCountText text=\"5\"", run.Dump("ListSceneItemController/itemSellController"));
            // Increment from 5 leads to a sale with no user_item_sell request; the last request is
            // still user_list.
            run.Must("tap " + Seller + "Increment", "tap " + Item + "OnClickSellItem", "wait 1");
            Assert.Equal("user_list", run.Apis.Last());
            Assert.DoesNotContain("itemSellWindow", run.Dump("ListSceneItemController"));

            // Reopening the item and stepping down twice gives 4. The window's 15200 is 15000 gold
            // plus four items, which implies 50 gold each.
            run.Must("click ListSceneItemController/listItemViewCtrl/1", "click ListSceneItemController/listItemViewCtrl/1", "tap " + Seller + "Decrement", "tap " + Seller + "Decrement");
            var window = run.Dump("ListSceneItemController/itemSellController");
            Assert.Contains("sellCountText text=\"4\"", window);
            Assert.Contains("totalMoneyText text=\"15200\"", window);
            run.Must("tap " + Item + "OnClickSellItem", "wait 1");
            Assert.Equal("user_item_sell", run.Apis.Last());
            // The cell is left with 1 of the 5 held.
            Assert.Contains("item_count text=\"× 1\"", run.Dump("ListSceneItemController/listItemViewCtrl/1"));
            Assert.Contains("_Gold text=\"15200\"", run.Dump("CommonHeader"));
        }

        [Fact]
        public void J5_NoItemsShowsTheEmptyMessage()
        {
            // The empty variant makes user_list hold no items, so the item grid has nothing to
            // show.
            using var run = OpenList("user_list=empty");
            run.Must("tap " + Item + "OnClickListMode");
            Assert.Contains("_emptyListMessage text=\"所持しているアイテムがありません\"", run.Dump("ListSceneItemController"));
        }
    }
}
