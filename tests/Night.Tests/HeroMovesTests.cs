/*
 * Plays one long input script that walks through the hero's moves and checks each act name right
 * after its key. The script buys an item from the shop, then uses jump, the air attack, the X and
 * C combos, roll, crouch and guard. It then equips three more weapons and checks their attack
 * boxes and the bow's arrows. Each step waits for "站立" before the next one, so the tests depend on
 * the acts returning to standing. A second test checks parrying the rat's attack.
 */
using Talribex.UnitAttrib;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 主角的招式在它們的鍵上: Z 跳起又落地, 空中的 X 是空中攻擊; X 連按接第二、第三段, 劍畫出刀光; C 是重攻擊, 再按 C 接第二段;
    // 左 Shift 翻滾; 按住下蹲下; F 格擋 (被打中時反擊). 向商人買斧頭, 裝在第二個武器欄, E 換成斧頭, X 用斧頭的攻擊範圍攻擊;
    // 再換成弓, X 射出箭; 換成短刀, X 與 C 的兩段都沒有例外.
    public class HeroMovesTests
    {
        [Fact]
        public void theHerosMovesAreOnTheirKeys()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            // 面向左邊的商人 (x=2) 說話, 買第三樣 (斧頭)
            hero.unitAttr.money = 10;
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            UnityLoop.RunFrames(3);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            UnityLoop.RunFrames(10);
            // Up starts the talk, two Rights move to the third entry, and Z, Z, X follow the
            // shop's prompts. The wait below needs both the window closed and the script over.
            press(KeyCode.UpArrow);
            runUntil(() => game.gameUI.shopWnd.bSelfShow, 60);
            press(KeyCode.RightArrow);
            press(KeyCode.RightArrow);
            press(KeyCode.Z);
            press(KeyCode.Z);
            press(KeyCode.X);
            runUntil(() => !game.gameUI.shopWnd.bSelfShow && !game.stage.isInScript(), 60);
            UnityLoop.RunFrames(10);

            // The ground height is recorded so the landing can be compared with it.
            float y = hero.pos.y;

            press(KeyCode.Z);
            // The X press comes only after the hero is more than 2 units up, so it counts as an
            // air attack.
            runUntil(() => hero.pos.y > y + 2, 30);
            press(KeyCode.X);
            Assert.Equal("空中/攻擊/第一段", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 120);
            // Landing must return to the starting height, to 2 decimal places.
            Assert.Equal(y, hero.pos.y, 2);

            press(KeyCode.X);
            UnityLoop.RunFrames(10);
            // The trail is looked up for the current weapon offset. After 10 frames of the swing,
            // it must be active with at least one snapshot.
            XftWeapon.XWeaponTrail trail = hero.equipMesh.weaponGroup.getXWeaponTrail(hero.curWeaponOffset);
            Assert.True(trail.gameObject.activeSelf && trail.SnapshotList.Count > 0, "trail " + trail.SnapshotList.Count);
            // Pressing X during the first swing chains into the second part.
            press(KeyCode.X);
            Assert.Equal("攻擊/第二段", hero.actSys.curAct.name);
            UnityLoop.RunFrames(10);
            press(KeyCode.X);
            Assert.Equal("攻擊/第三段", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 60);

            press(KeyCode.C);
            Assert.Equal("重攻擊/第一段", hero.actSys.curAct.name);
            // The C attack's overlap event uses the sword's box, named "劍攻擊範圍".
            Assert.Equal("劍攻擊範圍", hero.actSys.curAct.getAE_Overlap().goBoxName);
            UnityLoop.RunFrames(20);
            press(KeyCode.C);
            Assert.Equal("重攻擊/第二段", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 120);

            float x = hero.pos.x;
            press(KeyCode.LeftShift);
            Assert.Equal("翻滾", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 60);
            // The roll must move the hero more than 1 unit.
            Assert.True(Mathf.Abs(hero.pos.x - x) > 1, "roll " + x + " -> " + hero.pos.x);

            UnityLoop.KeyDown(KeyCode.DownArrow);
            UnityLoop.RunFrames(10);
            Assert.Equal("蹲下/待機", hero.actSys.curAct.name);
            UnityLoop.KeyUp(KeyCode.DownArrow);
            // Two frames after Down is released, the hero is standing again.
            UnityLoop.RunFrames(2);
            Assert.Equal("站立", hero.actSys.curAct.name);

            press(KeyCode.F);
            Assert.Equal("格擋/起始", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 60);

            // Item 61 goes from the bag into the second weapon slot, and E switches to it. The
            // attack box name then confirms it is the axe.
            hero.equipments.equip(EQUIP_POS._WEAPON_2, hero.itemBag.getItemSlotID(61), true);
            press(KeyCode.E);
            Assert.Equal(61, hero.getCurWeapon().baseItem.ID);
            press(KeyCode.X);
            Assert.Equal("攻擊/第一段", hero.actSys.curAct.name);
            Assert.Equal("斧攻擊範圍", hero.actSys.curAct.getAE_Overlap().goBoxName);
            runUntil(() => hero.actSys.curAct.name == "站立", 60);

            // 短刀: 攻擊刺兩下 (第二下的倍率由技能設), 重攻擊第二段有閃避的時間
            hero.itemBag.addItem(71, hero.wareHouse);
            // Item 71 is put in the third slot, and E switches to it.
            hero.equipments.equip(EQUIP_POS._WEAPON_3, hero.itemBag.getItemSlotID(71), true);
            press(KeyCode.E);
            Assert.Equal(71, hero.getCurWeapon().baseItem.ID);
            press(KeyCode.X);
            Assert.Equal("攻擊/第一段", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 60);
            press(KeyCode.C);
            UnityLoop.RunFrames(20);
            press(KeyCode.C);
            Assert.Equal("重攻擊/第二段", hero.actSys.curAct.name);
            runUntil(() => hero.actSys.curAct.name == "站立", 120);

            hero.itemBag.addItem(131, hero.wareHouse);
            hero.equipments.equip(EQUIP_POS._WEAPON_2, hero.itemBag.getItemSlotID(131), true);
            press(KeyCode.E);
            // The current weapon is the third slot's, so E is pressed twice; the assert confirms
            // the switching lands on 131.
            press(KeyCode.E);
            Assert.Equal(131, hero.getCurWeapon().baseItem.ID);
            // 拉弓 (按住 X) 時按上: 瞄準往上一格, 放開 X 射出的箭往上飛
            UnityLoop.KeyDown(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            // Holding X starts the draw act "拉弓/起始". Up is pressed during the draw, and releasing
            // X fires.
            UnityLoop.KeyDown(KeyCode.X);
            UnityLoop.RunFrames(5);
            Assert.Equal("拉弓/起始", hero.actSys.curAct.name);
            press(KeyCode.UpArrow);
            UnityLoop.RunFrames(20);
            UnityLoop.KeyUp(KeyCode.X);
            runUntil(() => game.stage.getObjList().Exists(so => so is FallArrow), 30);
            FallArrow arrow = (FallArrow)game.stage.getObjList().Find(so => so is FallArrow);
            float arrowY = arrow.pos.y;
            UnityLoop.Step();
            // An arrow aimed up must rise more than 0.3 in a single frame.
            Assert.True(arrow.pos.y > arrowY + 0.3f, "aimed arrow " + arrowY + " -> " + arrow.pos.y);

            // 走到老鼠前面: 箭從主角的弓射出, 打中老鼠
            BigRat rat = (BigRat)game.stage.getObjList().Find(so => so is BigRat);
            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero stops 3 short of the rat, close enough for the arrow.
            runUntil(() => hero.pos.x >= rat.pos.x - 3, 600);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(2);
            press(KeyCode.X);
            runUntil(() => game.stage.getObjList().Exists(so => so is FallArrow), 30);
            arrow = (FallArrow)game.stage.getObjList().Find(so => so is FallArrow);
            // The new arrow appears within 1 of the hero's x and above its feet.
            Assert.True(Mathf.Abs(arrow.pos.x - hero.pos.x) < 1 && arrow.pos.y > hero.pos.y, "arrow at " + arrow.pos + ", hero at " + hero.pos);
            // The arrow must hurt the rat within 30 frames.
            runUntil(() => rat.unitAttr.HP.cur < rat.unitAttr.HP.max, 30);
        }

        // 格擋的前幾格裡被老鼠打中: 反擊 (格擋/攻擊), 不受傷
        [Fact]
        public void aHitWhileGuardingIsParried()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            BigRat rat = (BigRat)game.stage.getObjList().Find(so => so is BigRat);
            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero stops 1.5 short of the rat, then waits up to 300 frames for the rat's
            // attack act to begin before pressing F.
            runUntil(() => hero.pos.x >= rat.pos.x - 1.5f, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            runUntil(() => rat.actSys.curAct.name == "攻擊/第一段", 300);
            press(KeyCode.F);
            runUntil(() => hero.actSys.curAct.name == "格擋/攻擊", 30);
            // After the parry, HP is still full.
            Assert.Equal(hero.unitAttr.HP.max, hero.unitAttr.HP.cur);
        }
    }
}
