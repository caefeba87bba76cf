/*
 * Opens the strength scene as a returning player on the page given to GlobalMenu.OnCustom, then
 * checks unit and weapon level-up, awakening and auto-select. It reads dumped views and the
 * server's saved state. Its helpers parse PlayerRun.Dump text with regular expressions: Names
 * reads cell names, On counts toggles that are on, Text takes a view's first text value and
 * Preview gathers several of these. Pick turns a name into a click on that cell's toggle, and
 * Saved finds a unit or weapon entry by id in the server state. Pick finds its index while the
 * command list is being built, before any command in that list runs, so cells must not move ahead
 * of it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_STRENGTH: unit and weapon level-up and awakening, the material lists, the previews and auto-select.</summary>
    public class StrengthTests
    {
        /// <summary>A returning player in SCENE_STRENGTH, opened from the home screen on a page of LinkType.</summary>
        static PlayerRun Open(int page, params string[] variants)
        {
            // user_device=returning always comes first, followed by the test's own variants.
            var run = new PlayerRun(variants.Prepend("user_device=returning").ToArray());
            // The numbers used by these tests (6, 11, 12, 13 and 14) open different pages. Only
            // page 6 needs a later tap to reach the unit list.
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnCustom " + page, "until SCENE_STRENGTH 30", "wait 0.5");
            return run;
        }

        /// <summary>The names the cells of a grid show, in order.</summary>
        static List<string> Names(PlayerRun run, string grid)
            => Regex.Matches(run.Dump(grid), "^    (?:unit_)?name text=\"([^\"]*)\"", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

        /// <summary>
        /// Only toggle lines at the cells' four-space indent are counted, each one a selected
        /// material.
        /// </summary>
        static int On(PlayerRun run, string grid) => Regex.Matches(run.Dump(grid), "^    toggle toggle=on", RegexOptions.Multiline).Count;

        /// <summary>The command that turns the toggle of the first cell showing that name.</summary>
        static string Pick(PlayerRun run, string grid, string name) => "click " + grid + "/" + Names(run, grid).IndexOf(name) + "/toggle";

        /// <summary>
        /// When the dump has no text value, the failed match gives an empty string rather than
        /// throwing.
        /// </summary>
        static string Text(PlayerRun run, string path) => Regex.Match(run.Dump(path), "text=\"([^\"]*)\"").Groups[1].Value;

        /// <summary>An entry of the player's units or weapons as the server keeps it.</summary>
        static JsonNode Saved(PlayerRun run, string list, string id)
            => run.Server.State.Saved["strength"][list].AsArray().FirstOrDefault(n => n[list == "unit_list" ? "unit_id" : "user_weapon_id"].ToString() == id);

        /// <summary>
        /// The values come back in the order the field names are given.
        /// </summary>
        static string[] Preview(PlayerRun run, string view, params string[] fields) => fields.Select(f => Text(run, view + "/" + f)).ToArray();

        [Fact]
        public void J1_UnitLevelUpListsTheMaterialsPreviewsByTheLevelTableAndSendsTheChosenOnes()
        {
            using var run = Open(6);
            run.Must("tap StrengthSceneManager.OpenUnitStrengthPage", "wait 0.5");
            Assert.Equal(new[] { "アオイ", "ソラ" }, Names(run, "unitItemView"));
            // Selecting the first unit opens its material list. That list must hold exactly one
            // ブロードソード and neither of the two names checked after it.
            run.Must("click unitItemView/0/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            var materials = Names(run, "unitMaterialItemView");
            Assert.Single(materials, "ブロードソード");
            Assert.DoesNotContain("ロングボウ", materials);
            Assert.DoesNotContain("限界突破ギア", materials);

            // Confirming with nothing selected shows a popup, and its centre button closes it.
            run.Must("tap StrengthSceneUnitController.OpenGainConfirmWindow", "wait 0.5");
            Assert.Contains("強化素材を選択してください", run.Dump("_SystemPopup"));
            // Both Pick calls find their indexes before the popup is closed. This works because
            // closing the popup does not reorder the grid.
            run.Must("click _CenterButtonGroup/_CenterButton", Pick(run, "unitMaterialItemView", "アイアンアクス"), Pick(run, "unitMaterialItemView", "上級強化ギア"), "wait 0.5");
            // lv 10 with 40 exp, plus 20 + 1 × 3 and 500: lv 14 with 103 of 140
            Assert.Equal(new[] { "14", "103", "140", "336" }, Preview(run, "unitView2", "unit_lv", "exp", "exp_max", "atk"));

            // The confirm window's exp is the same sum the preview used: 20 + 1 × 3 + 500 = 523.
            run.Must("tap StrengthSceneUnitController.OpenGainConfirmWindow", "wait 0.5");
            Assert.Equal("523", Text(run, "gainConfirmWindow/expText"));
            // OK sends user_unit_lvup. After three seconds the view shows the new level and max
            // HP.
            run.Must("tap GainDialogController.OnClickOk", "wait 3");
            Assert.Equal("user_unit_lvup", run.Apis.Last());
            Assert.Equal(new[] { "14", "1272" }, Preview(run, "unitView2", "unit_lv", "max_hp"));
            // The two materials used leave the list, so it is two cells shorter than before.
            Assert.Equal(materials.Count - 2, Names(run, "unitMaterialItemView").Count);
        }

        [Fact]
        public void J1_MaterialsPastTheMaxLevelOrPastTwentyAreNotTaken()
        {
            // Page 11 opens straight on the unit list, so no OpenUnitStrengthPage tap is needed.
            using var run = Open(11);
            run.Must("click unitItemView/0/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            // These two gears are enough to reach lv 15, where the exp shown is 0.
            run.Must(Pick(run, "unitMaterialItemView", "上級強化ギア"), Pick(run, "unitMaterialItemView", "強化ギア"), "wait 0.5");
            Assert.Equal(new[] { "15", "0" }, Preview(run, "unitView2", "unit_lv", "exp"));
            // A third material past the max level is refused with a popup, and the two earlier
            // toggles stay on.
            run.Must(Pick(run, "unitMaterialItemView", "スキル強化ギア"), "wait 0.5");
            Assert.Contains("最大レベルに達しています", run.Dump("_SystemPopup"));
            Assert.Equal(2, On(run, "unitMaterialItemView"));

            // After the popup is closed, the second unit is chosen. All 21 of its first cells are
            // clicked, but only 20 stay on.
            run.Must("click _CenterButtonGroup/_CenterButton", "tap StrengthSceneManager.OpenUnitStrengthPage", "click unitItemView/1/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            run.Must(Enumerable.Range(0, 21).Select(i => "click unitMaterialItemView/" + i + "/toggle").ToArray());
            Assert.Equal(20, On(run, "unitMaterialItemView"));
        }

        [Fact]
        public void J1_CombinedUnitWarningAsksThenSendsAgainWithTheForceFlag()
        {
            // Under this variant the server answers the level-up with the combined-unit warning,
            // and the saved level stays at 10.
            using var run = Open(11, "user_unit_lvup=combined");
            run.Must("click unitItemView/0/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            run.Must(Pick(run, "unitMaterialItemView", "強化ギア"), "tap StrengthSceneUnitController.OpenGainConfirmWindow", "tap GainDialogController.OnClickOk", "wait 1");
            Assert.Contains("合体ユニットが素材に含まれています", run.Dump("_SystemPopup"));
            Assert.Equal("10", (string)Saved(run, "unit_list", "100101")["unit_lv"]);

            // The variant is cleared so that the repeat, sent from the popup's right button,
            // succeeds. That makes two user_unit_lvup calls and raises the unit to lv 11.
            run.Server.Variants["user_unit_lvup"] = "";
            run.Must("click _RightButtonGroup/_RightButton", "wait 3");
            Assert.Equal(2, run.Apis.Count(a => a == "user_unit_lvup"));
            Assert.Equal("11", (string)Saved(run, "unit_list", "100101")["unit_lv"]);
        }

        [Fact]
        public void J2_AutoSelectTakesMaterialsUpToTheMaxLevelOrTwentyAndSaysWhenNoneFits()
        {
            using var run = Open(11);
            run.Must("click unitItemView/0/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            // Auto-select with StrengthGear ticked picks 2 materials worth 600 exp and previews lv
            // 15.
            run.Must("tap StrengthSceneUnitController.OpenAutoSelect", "click StrengthAutoSelect/StrengthGear", "tap StrengthAutoSelect.OnSubmit", "wait 0.5");
            Assert.Equal(new[] { "2", "600" }, Preview(run, "gainConfirmWindow", "materialCountText", "expText"));
            Assert.Equal("15", Text(run, "unitView2/unit_lv"));

            // Cancelling, unticking StrengthGear and ticking 5 leaves nothing that fits. A popup
            // says so, and no toggle is on.
            run.Must("tap GainDialogController.OnClickCancel", "click StrengthAutoSelect/StrengthGear", "click StrengthAutoSelect/5");
            run.Must("tap StrengthSceneUnitController.OpenAutoSelect", "tap StrengthAutoSelect.OnSubmit", "wait 0.5");
            Assert.Contains("条件に合う強化素材がありません", run.Dump("_SystemPopup"));
            Assert.Equal(0, On(run, "unitMaterialItemView"));

            // Toggle 5 is reset before moving to the second unit, where auto-select stops at 20
            // materials.
            run.Must("click _CenterButtonGroup/_CenterButton", "click StrengthAutoSelect/5", "tap StrengthSceneManager.OpenUnitStrengthPage", "click unitItemView/1/toggle", "wait 0.5");
            run.Must("tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1", "tap StrengthSceneUnitController.OpenAutoSelect", "tap StrengthAutoSelect.OnSubmit", "wait 0.5");
            Assert.Equal("20", Text(run, "gainConfirmWindow/materialCountText"));
        }

        [Fact]
        public void J3_UnitAwakeShowsWhatItNeedsAndAwakensTheUnit()
        {
            // Page 13 lists this order of units. Opening the first unit's materials asks the
            // server with user_unit_awake_info.
            using var run = Open(13);
            Assert.Equal(new[] { "ハルト", "アオイ" }, Names(run, "unitItemView"));
            run.Must("click unitItemView/0/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            Assert.Equal("user_unit_awake_info", run.Apis.Last());
            Assert.Equal(new[] { "5000", "20", "30" }, Preview(run, "awakeController", "goldText", "currentMaxLevel", "newMaxLevel"));
            Assert.Contains("countText text=\"×2\"", run.Dump("awakeController/itemRoot"));

            // The awake window shows the max-level change. Awaking removes weapon 300008 from the
            // saved list and leaves 10000 gold.
            run.Must("click awakeController/awakeButton", "wait 0.5");
            Assert.Equal("MAXLV：20→30", Text(run, "awakeWindowController/maxLvText"));
            run.Must("click awakeWindowController/AwakeButton", "wait 3");
            Assert.Null(Saved(run, "weapon_list", "300008"));
            Assert.Equal("10000", (string)run.Server.State.Saved["user_info"]["gold"]);
            // The effect has ended: the page is open again on the next awakening, with both materials spent.
            Assert.Equal(new[] { "user_unit_awake", "user_unit_awake_info" }, run.Apis.TakeLast(2));
            Assert.Equal("30", Text(run, "unitView3/max_lv"));
            Assert.Equal(new[] { "30", "40" }, Preview(run, "awakeController", "currentMaxLevel", "newMaxLevel"));
            // Once the next awakening's page is open, its awake button starts off.
            Assert.Contains("awakeButton button=off", run.Dump("awakeController"));
            // The loading screen's dump must hold no system popup after the awakening.
            Assert.DoesNotContain("_SystemPopup", run.Dump("CommonLoading"));
        }

        [Fact]
        public void J3_AwakeButtonIsOffWhileUsableMaterialsFallShort()
        {
            using var run = Open(13, "user_unit_awake_info=short");
            run.Must("click unitItemView/0/toggle", "wait 0.5", "tap StrengthSceneUnitController.OpenSelectWeapon", "wait 1");
            // two of weapon 200101 are held, but one is in a deck
            Assert.Contains("awakeButton button=off", run.Dump("awakeController"));
        }

        [Fact]
        public void J4_WeaponLevelUpListsWhatMayFeedItAndFollowsTheLevelTable()
        {
            // Page 12 lists the weapons in this order, with ブロードソード twice. Index 1 is the first of
            // them and is saved as 300001.
            using var run = Open(12);
            var weapons = Names(run, "weaponItemView");
            Assert.Equal(new[] { "ミスリルランス", "ブロードソード", "ロングボウ", "アイアンアクス", "ブロードソード" }, weapons);
            run.Must("click weaponItemView/1/toggle", "wait 0.5", "tap StrengthSceneWeaponController.OpenMaterialPage", "wait 1");
            // Its material list must name ブロードソード exactly once and leave out the other two
            // weapons.
            var materials = Names(run, "weaponItemView");
            Assert.Single(materials, "ブロードソード");
            Assert.DoesNotContain("ミスリルランス", materials);
            Assert.DoesNotContain("ロングボウ", materials);

            run.Must(Pick(run, "weaponItemView", "上級強化ギア"), "wait 0.5");
            // lv 5 with 10 exp, plus 500: lv 15 with 35 of 75
            Assert.Equal(new[] { "15", "35", "75", "250" }, Preview(run, "materialView", "lv", "exp", "exp_max", "atk"));
            // Confirming sends user_weapon_lvup. The saved level becomes 15, and the gear used
            // leaves the list.
            run.Must("tap StrengthSceneWeaponController.OpenGainConfirmWindow", "tap GainDialogController.OnClickOk", "wait 3");
            Assert.Equal("user_weapon_lvup", run.Apis.Last());
            Assert.Equal("15", (string)Saved(run, "weapon_list", "300001")["lv"]);
            Assert.DoesNotContain("上級強化ギア", Names(run, "weaponItemView"));
        }

        [Fact]
        public void J4_WeaponAtItsMaxLevelTakesOnlySkillMaterialsAndAFailedSkillUpIsTold()
        {
            // Under this variant the server reports the skill-up as failed, and a popup says so.
            using var run = Open(12, "user_weapon_lvup=skillfail");
            run.Must("click weaponItemView/0/toggle", "wait 0.5", "tap StrengthSceneWeaponController.OpenMaterialPage", "wait 1");
            Assert.Equal(new[] { "アイアンアクス", "スキル強化ギア" }, Names(run, "weaponItemView"));
            run.Must(Pick(run, "weaponItemView", "スキル強化ギア"), "tap StrengthSceneWeaponController.OpenGainConfirmWindow", "tap GainDialogController.OnClickOk", "wait 1");
            Assert.Contains("強化に失敗しました", run.Dump("_SystemPopup"));

            // The variant is cleared before the retry. The Pick for アイアンアクス resolves before the
            // popup closes, and the success saves skill_lv 5 on 300011.
            run.Server.Variants["user_weapon_lvup"] = "";
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", Pick(run, "weaponItemView", "アイアンアクス"), "tap StrengthSceneWeaponController.OpenGainConfirmWindow", "tap GainDialogController.OnClickOk", "wait 3");
            Assert.Equal("5", (string)Saved(run, "weapon_list", "300011")["skill_lv"]);
            Assert.DoesNotContain("_SystemPopup", run.Dump("CommonLoading"));
        }

        [Fact]
        public void J4_WeaponAwakeOffersTheSameWeaponOrAnAwakeGearAndAwakensIt()
        {
            using var run = Open(14);
            // Pick takes the first cell showing ブロードソード. Opening its awake materials calls
            // user_weapon_awake_info, which lists two candidates with one already toggled on.
            run.Must(Pick(run, "weaponItemView", "ブロードソード"), "wait 0.5", "tap StrengthSceneWeaponController.OpenAwakeMaterialPage", "wait 1");
            Assert.Equal("user_weapon_awake_info", run.Apis.Last());
            Assert.Equal(new[] { "ブロードソード", "ギア突破ギア" }, Names(run, "weaponItemView"));
            Assert.Equal(1, On(run, "weaponItemView"));
            Assert.Equal("35", Text(run, "awakeMaterialView/max_lv"));

            // Confirming shows 30→35. Awaking saves awake_rank 1 and max_lv 35 on 300001 and
            // removes 300002 from the saved list.
            run.Must("tap StrengthSceneWeaponController.OpenWeaponAwakeConfirmWindow", "wait 0.5");
            Assert.Equal("MAXLV：30→35", Text(run, "awakeController/maxLvText"));
            run.Must("click awakeController/AwakeButton", "wait 2");
            Assert.Equal(new[] { "1", "35" }, new[] { "awake_rank", "max_lv" }.Select(f => (string)Saved(run, "weapon_list", "300001")[f]));
            Assert.Null(Saved(run, "weapon_list", "300002"));
            // The effect has ended and closed the dialog: the gear is left, and the view previews the next awakening from 35.
            run.Run("click awakeController/AwakeButton", "wait 1");
            Assert.Single(run.Apis, "user_weapon_awake");
            Assert.Equal(new[] { "ギア突破ギア" }, Names(run, "weaponItemView"));
            Assert.Equal("40", Text(run, "awakeMaterialView/max_lv"));
            // A filter set in the dialog applies to the materials: none of them has rarity 3.
            run.Must("tap StrengthSceneWeaponController.OpenFilterDialog_AwakeMaterial", "click WeaponFilterController/filterController/togglerRaityList[2]",
                "tap WeaponFilterController/filterController:FilterController.Submit");
            Assert.Empty(Names(run, "weaponItemView"));
        }
    }
}
