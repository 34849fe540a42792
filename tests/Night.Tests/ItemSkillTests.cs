/*
 * Tests the skill tree, item attribute effects, enchants, and the item and drop tables. Several
 * tests change process-wide singletons (SkillTree.bEnableAll, FormulaTable.theOne arrays,
 * ItemTable.theOne) and restore them in finally blocks, so other tests see the original values
 * even when an assert fails. Save formats are checked by round trips: a BinWriter writes to a temp
 * file and is released before a BinReader on the same path reads it back. Some files are written
 * by hand field by field, so the read side must accept exactly that layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talribex.IO;
using Talribex.Item;
using Talribex.UnitAttrib;
using Xunit;
using TFile = Talribex.IO.File;

namespace Night.Tests
{
    // The hero's skills, the attribute effects of items and enchants, and the item and drop tables.
    public class ItemSkillTests
    {
        static string tempPath(string name)
        {
            // Each call makes its own directory named with a fresh GUID, so tests running side by
            // side never share a file.
            string dir = Path.Combine(Path.GetTempPath(), "night-itemskill-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void aSkillLevelChoosesTheRateOfTheFormulaTable()
        {
            bool oldEnableAll = SkillTree.bEnableAll;
            float[] oldAxe4 = FormulaTable.theOne.vAxe4;
            float[] oldMisc1 = FormulaTable.theOne.vMisc1;
            try
            {
                SkillTree.bEnableAll = false;
                // Each array is indexed by skill level, with index 0 for level 0.
                FormulaTable.theOne.vAxe4 = new float[] { 1f, 1.2f, 1.5f, 2f };
                FormulaTable.theOne.vMisc1 = new float[] { 1f, 1.1f, 1.3f, 1.6f };
                SkillTree tree = new SkillTree();

                // 沒學的招式不能出 (0), 心法用表格的第 0 格
                Assert.Equal(0f, tree.getAxeSkill4AtkRate());
                Assert.Equal(1f, tree.getMiscSkill1RegenRate());

                tree.vAxeSkill[4].upgrade();
                // Each upgrade moves one entry along the table: level 1 gives 1.2 and level 2
                // gives 1.5.
                Assert.Equal(1.2f, tree.getAxeSkill4AtkRate());
                tree.vAxeSkill[4].upgrade();
                Assert.Equal(1.5f, tree.getAxeSkill4AtkRate());
                tree.getSkill(SkillTree.GROUP.MISC, 1).upgrade();
                Assert.Equal(1.1f, tree.getMiscSkill1RegenRate());

                // Two axe upgrades plus one misc upgrade use 3 points.
                Assert.Equal(3, tree.usedPoint);
                // Creating a SkillTree makes it SkillTree.theOne.
                Assert.Same(tree, SkillTree.theOne);

                // 全開時沒學的技能當作最高等級
                SkillTree.bEnableAll = true;
                // With bEnableAll on, the learned axe skill 4 keeps its level 2 (1.5), while the
                // unlearned axe skill 5 reports 3.
                Assert.Equal(1.5f, tree.getAxeSkill4AtkRate());
                Assert.Equal(3, tree.getSkillLevel(SkillTree.GROUP.AXE, 5));
                Assert.True(tree.checkSkillLevel(SkillTree.GROUP.BOW, 9));
                SkillTree.bEnableAll = false;

                tree.reset();
                Assert.Equal(0, tree.usedPoint);
                // reset refunds the points and drops the skill back to level 0, so its rate is 0
                // again.
                Assert.Equal(0f, tree.getAxeSkill4AtkRate());
            }
            finally
            {
                SkillTree.bEnableAll = oldEnableAll;
                FormulaTable.theOne.vAxe4 = oldAxe4;
                FormulaTable.theOne.vMisc1 = oldMisc1;
            }
        }

        [Fact]
        public void theSkillLevelsComeBackFromTheSave()
        {
            SkillTree tree = new SkillTree();
            tree.getSkill(SkillTree.GROUP.SWORD, 0).upgrade();
            tree.getSkill(SkillTree.GROUP.SWORD, 0).upgrade();
            tree.getSkill(SkillTree.GROUP.BOW, 8).upgrade();
            string path = tempPath("skill.sav");
            // The writer is released before the reader opens the same path.
            BinWriter w = TFile.OpenWriteSystemPath(path);
            tree.write(w);
            w.release();

            SkillTree loaded = new SkillTree();
            BinReader r = TFile.OpenReadSystemPath(path);
            loaded.read(r);
            r.release();
            Assert.Equal(2, loaded.getSkillLevel(SkillTree.GROUP.SWORD, 0));
            Assert.Equal(1, loaded.getSkillLevel(SkillTree.GROUP.BOW, 8));
            // A skill that was never upgraded reads back as level 0.
            Assert.Equal(0, loaded.getSkillLevel(SkillTree.GROUP.AXE, 0));
            Assert.Equal(tree.usedPoint, loaded.usedPoint);
        }

        [Fact]
        public void anActIsAllowedOnlyOnceItsSkillIsLearned()
        {
            bool oldEnableAll = SkillTree.bEnableAll;
            try
            {
                SkillTree.bEnableAll = false;
                SkillTree tree = new SkillTree();
                // Giving skill 3 this act name ties the act to that skill.
                tree.getSkill(SkillTree.GROUP.DAGGER, 3).vActName = new string[] { "連刺/起始" };
                bool bCheck;
                // While the skill is at level 0, the act is refused. bCheck is true because the
                // name belongs to a skill of the group.
                Assert.False(tree.checkAct(SkillTree.GROUP.DAGGER, "連刺/起始", out bCheck));
                Assert.True(bCheck);
                tree.getSkill(SkillTree.GROUP.DAGGER, 3).upgrade();
                Assert.True(tree.checkAct(SkillTree.GROUP.DAGGER, "連刺/起始", out bCheck));
                // An act that no skill of the group lists returns false with bCheck false.
                Assert.False(tree.checkAct(SkillTree.GROUP.DAGGER, "站立", out bCheck));
                Assert.False(bCheck);
            }
            finally
            {
                SkillTree.bEnableAll = oldEnableAll;
            }
        }

        [Fact]
        public void anAttributeEffectGrowsWithTheForgeLevelAndTheEquipPlace()
        {
            float[] oldRate = FormulaTable.theOne.vWeaponUpgradeRate;
            try
            {
                FormulaTable.theOne.vWeaponUpgradeRate = new float[] { 0f, 0.1f, 0.5f };
                AttrEffect atk = new AttrEffect(AttrEffect.SUB.ATK, 20, AttrEffect.DISP.VALUE);
                // The value works out as 20 × (1 + upgrade rate) × place rate. Level 0 gives 20 ×
                // 1 = 20, level 2 gives 20 × 1.5 = 30, and a place rate of 0.2 gives 6.
                Assert.Equal(20f, atk.getAttrValue(0, 1f));
                Assert.Equal(30f, atk.getAttrValue(2, 1f), 3);
                Assert.Equal(6f, atk.getAttrValue(2, 0.2f), 3);
                // 超過表格的等級用最後一格
                Assert.Equal(30f, atk.getAttrValue(7, 1f), 3);

                // ICE_RESIST maps to the ICE element, while ATK has the NULL element.
                AttrEffect iceResist = new AttrEffect(AttrEffect.SUB.ICE_RESIST, 15, AttrEffect.DISP.VALUE);
                Assert.Equal(ItemNight.ELEMENT.ICE, iceResist.getElement());
                Assert.True(iceResist.isElement(ItemNight.ELEMENT.ICE));
                Assert.Equal(ItemNight.ELEMENT.NULL, atk.getElement());
            }
            finally
            {
                FormulaTable.theOne.vWeaponUpgradeRate = oldRate;
            }
        }

        [Fact]
        public void anEnchantGivesItsGroupOfEffectsToTheItem()
        {
            float[] oldArmor = FormulaTable.theOne.vCurseEnchantArmor;
            float oldC = FormulaTable.theOne.curseEnchantArmor_1_C;
            try
            {
                FormulaTable.theOne.vCurseEnchantArmor = new float[] { 12f, 30f, 0f };
                FormulaTable.theOne.curseEnchantArmor_1_C = 0.25f;
                // UpdateFormula runs after the formula values change so ItemExt uses them; the
                // finally block runs it again after restoring them.
                ItemExt.UpdateFormula();

                ItemNight cloth = new ItemNight(301);
                cloth.equipPos = EQUIP_POS.CLOTH;
                ItemExt ext = new ItemExt(cloth);

                ext.applyEnchant(cloth, ItemNight.ELEMENT.CURSE, ItemExt.ENCHANT.A);
                // Curse enchant A gives curse resist equal to the first entry, 12, and no fire
                // resist.
                Assert.Equal(12f, ext.getElementResistValue(cloth, ItemNight.ELEMENT.CURSE), 3);
                Assert.Equal(0f, ext.getElementResistValue(cloth, ItemNight.ELEMENT.FIRE));

                ext.applyEnchant(cloth, ItemNight.ELEMENT.CURSE, ItemExt.ENCHANT.B);
                // Enchant B gives LOW_SP_ATK from the second entry, 30, and ATK_RATE from
                // curseEnchantArmor_1_C, 0.25.
                Assert.Equal(30f, ext.getEnchantAttribValue(cloth, AttrEffect.SUB.LOW_SP_ATK), 3);
                Assert.Equal(0.25f, ext.getEnchantAttribRate(cloth, AttrEffect.SUB.ATK_RATE), 3);
                // 數值類的效果不算比例
                Assert.Equal(0f, ext.getEnchantAttribRate(cloth, AttrEffect.SUB.LOW_SP_ATK));
            }
            finally
            {
                FormulaTable.theOne.vCurseEnchantArmor = oldArmor;
                FormulaTable.theOne.curseEnchantArmor_1_C = oldC;
                ItemExt.UpdateFormula();
            }
        }

        [Fact]
        public void anElementFromAnOldSaveWithoutEnchantGivesNoPrefix()
        {
            // ItemExt ver 4 (存檔): 數量, 沒有時鐘, 等級, 屬性 (火), 擊殺數; 附魔到 ver 5 才存
            string path = tempPath("ext.sav");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            // The writes follow the version 4 layout with exact widths: a byte, a short, a bool,
            // an int, a byte and an int. A wrong width would shift every later field on read.
            w.write((byte)4);
            w.write((short)1);
            w.write(false);
            w.write(0);
            w.write((byte)ItemNight.ELEMENT.FIRE);
            w.write(0);
            w.release();

            ItemNight cloth = new ItemNight(301);
            cloth.equipPos = EQUIP_POS.CLOTH;
            ItemExt ext = new ItemExt(cloth);
            BinReader r = TFile.OpenReadSystemPath(path);
            ext.read(r, cloth);
            r.release();

            // The fire element was read, but there is no enchant, so the name gets no prefix.
            // reApplyEnchant adds no fire resist either.
            Assert.Equal("", ext.getPreName(cloth));
            ext.reApplyEnchant(cloth);
            Assert.Equal(0f, ext.getElementResistValue(cloth, ItemNight.ELEMENT.FIRE));
        }

        static ItemNight makeItem(int id, string name, ItemNight.SUB sub, EQUIP_POS pos)
        {
            ItemNight item = new ItemNight(id);
            item.name = name;
            item.sub = sub;
            item.equipPos = pos;
            return item;
        }

        [Fact]
        public void theItemTableFindsEachItemByItsID()
        {
            string path = tempPath("item_table.bytes");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            // The table file holds a header byte, the item count 3, and then the items in order.
            w.write((byte)0);
            w.write(3);
            makeItem(101, "藥水", ItemNight.SUB.COMSUME, EQUIP_POS.WEAPON_1).write(w);
            makeItem(205, "長劍", ItemNight.SUB.EQUIPMENT, EQUIP_POS.WEAPON_1).write(w);
            makeItem(310, "鎧甲", ItemNight.SUB.EQUIPMENT, EQUIP_POS.CLOTH).write(w);
            w.release();

            ItemTable table = new ItemTable();
            BinReader r = TFile.OpenReadSystemPath(path);
            table.read(r);
            r.release();

            Assert.Equal("長劍", table.getBaseItem(205).name);
            Assert.Equal(EQUIP_POS.CLOTH, ((ItemNight)table.getBaseItem(310)).equipPos);
            Assert.Null(table.getBaseItem(999));
            // The offset is the position in file order; an ID that is not present gives -1.
            Assert.Equal(2, table.getItemOffsetID(310));
            Assert.Equal(-1, table.getItemOffsetID(999));
            Assert.Equal(101, table.getItemOffset(0).ID);
            string[] vName = table.getNameID(true);
            // getNameID(true) puts "無" first, then one "ID name" entry for each item.
            Assert.Equal(new string[] { "無", "101 藥水", "205 長劍", "310 鎧甲" }, vName);

            ItemTable oldTable = ItemTable.theOne;
            try
            {
                // The static helpers read ItemTable.theOne, so the test table is swapped in and
                // the original restored in finally.
                ItemTable.theOne = table;
                // The helpers split items by sub and keep table order.
                Assert.Equal(new List<int> { 205, 310 }, ItemTable.GetAllEquipment());
                Assert.Equal(new List<int> { 101 }, ItemTable.GetAllConsume());
                Assert.Equal(3, ItemTable.GetAllItem().Count);
            }
            finally
            {
                ItemTable.theOne = oldTable;
            }
        }

        // 存檔裡有道具表沒有的道具: 讀進原本放著道具的欄位時, 換成道具 50, 欄位不會變空
        [Fact]
        public void anUnknownItemOfTheSaveIsReadAsTheDefaultItem()
        {
            string path = tempPath("slot.sav");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            w.write((byte)0);
            // The record holds item ID 777, which the table does not have, followed by item 50's
            // extension data and a stack of 1. The fallback depends on item 50 existing in the
            // loaded game table.
            w.write(777);
            ItemTable.theOne.getBaseItem(50).createItemExt().write(w);
            w.write(1);
            w.release();

            ItemSlot slot = new ItemSlot();
            // The slot already holds item 112 before the read, which is the case the comment above
            // describes.
            slot.createID(112);
            BinReader r = TFile.OpenReadSystemPath(path);
            slot.read(r);
            r.release();
            Assert.Equal(50, slot.baseItem.ID);
            Assert.Equal(1, slot.curStack);
        }

        static ItemDropTable makeDropTable()
        {
            string path = tempPath("item_drop.tsv");
            // Columns are SID, item, chance and once. Monster 50 drops 101 at 50 and the once-only
            // 777 at 100, and monster 60 drops 205 at 5.
            System.IO.File.WriteAllText(path, "SID\t道具\t機率\t一次\n50\t101\t50\t0\n50\t777\t100\t1\n60\t205\t5\t0\n");
            BinReader r = TFile.OpenReadSystemPath(path);
            ItemDropTable table = new ItemDropTable();
            table.read(new ExcelTable(r));
            r.release();
            return table;
        }

        [Fact]
        public void aMonsterDropsByChanceAndABossItemOnlyOnce()
        {
            ItemDropTable table = makeDropTable();
            Assert.Equal(new List<int> { 101, 777 }, table.getMonsterDropItemList(50));
            Assert.Empty(table.getMonsterDropItemList(70));

            // An item drops when the roll is under its chance: 10 passes both for monster 50. 80
            // misses 101 after 777 has already dropped, 10 misses 205's chance of 5, and 1 hits
            // it.
            Assert.Equal(new List<int> { 101, 777 }, table.rollDrop(50, 10f));
            // 只掉一次的已經掉過了
            Assert.Equal(new List<int> { 101 }, table.rollDrop(50, 10f));
            Assert.Empty(table.rollDrop(50, 80f));
            Assert.Empty(table.rollDrop(60, 10f));
            Assert.Equal(new List<int> { 205 }, table.rollDrop(60, 1f));

            string path = tempPath("drop.sav");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            // The save records which once-only items have dropped, so a fresh table that loads it
            // no longer lists 777. toNewGame clears that record.
            table.writeSave(w);
            w.release();

            ItemDropTable loaded = makeDropTable();
            BinReader r = TFile.OpenReadSystemPath(path);
            loaded.readSave(r);
            r.release();
            Assert.Equal(new List<int> { 101 }, loaded.getMonsterDropItemList(50));

            loaded.toNewGame();
            Assert.Equal(new List<int> { 101, 777 }, loaded.getMonsterDropItemList(50));
        }

        [Fact]
        public void theMapRemembersTheCellsTheHeroHasSeen()
        {
            DiscoveryMan man = new DiscoveryMan();
            // Each call marks one cell of a map with its grid width and height. The repeated (3,
            // 1) counts once, and (4, 0) is not counted, since x = 4 lies outside a width of 4.
            // That leaves 3 cells: A01 (0, 0), A01 (3, 1) and B02 (1, 1).
            man.setViewCell("A01", 0, 0, 4, 2);
            man.setViewCell("A01", 3, 1, 4, 2);
            man.setViewCell("A01", 3, 1, 4, 2);
            man.setViewCell("A01", 4, 0, 4, 2);
            man.setViewCell("B02", 1, 1, 2, 2);
            Assert.Equal(3, man.getCurTotalCell());
            Assert.True(man.isDiscovered("A01", 3, 1));
            Assert.False(man.isDiscovered("A01", 1, 1));

            string path = tempPath("discovery.sav");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            man.write(w);
            w.release();
            DiscoveryMan loaded = new DiscoveryMan();
            BinReader r = TFile.OpenReadSystemPath(path);
            loaded.read(r);
            r.release();
            Assert.Equal(3, loaded.getCurTotalCell());
            Assert.True(loaded.isDiscovered("B02", 1, 1));

            loaded.clear();
            // clear forgets every discovered cell.
            Assert.Equal(0, loaded.getCurTotalCell());
        }

        [Fact]
        public void theBladeLightGrowsThenClosesAndTheEnchantsComeOutInOrder()
        {
            GrowLight light = new GrowLight(15f, 1f, 0.02f, 0.1f, 0.1f);
            EnchantControl enchant = new EnchantControl(light);
            Assert.False(enchant.hasSpell());
            enchant.addSpell(BLADE_SPELL.ICE);
            enchant.addSpell(BLADE_SPELL.FIRE);

            light.beginGrow();
            // The sizes fit linear growth to 15 over 0.1 seconds: 0.05 s gives 7.5, and 0.11 s
            // caps at 15 with state KEEP.
            light.preWork(0.05f);
            Assert.Equal(GrowLight.STATE.GROW, light.state);
            Assert.InRange(light.curSize, 7f, 8f);
            light.preWork(0.06f);
            Assert.Equal(GrowLight.STATE.KEEP, light.state);
            Assert.Equal(15f, light.curSize);

            // Spells come out in the order they were added: ICE first, then FIRE.
            Assert.Equal(BLADE_SPELL.ICE, enchant.popOneSpell());
            Assert.True(enchant.hasSpell());
            Assert.Equal(BLADE_SPELL.FIRE, enchant.popOneSpell());
            Assert.False(enchant.hasSpell());

            // 附魔用完, 刀光收起
            Assert.Equal(GrowLight.STATE.CLOSE, light.state);
            light.preWork(0.2f);
            Assert.Equal(GrowLight.STATE.NONE, light.state);
            Assert.Equal(0f, light.curAlpha);
        }
    }
}
