/*
 * Drives the input-controlled hero. Each preWork runs the blade-spell state machine first, then
 * lets a press of ATTACK start an NPC script or touch a save point, and either of those ends the
 * frame early; otherwise it runs the base work and the jump-down-platform check. afterWork
 * regenerates SP and soft-blocks the listed object kinds. The blade spell goes NONE, PREPARE, then
 * AUTO_USE or READY; READY is spent by the next hurt effect or cleared when the hero is hit.
 */
using System;
using UnityEngine;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Overlap;
using Talribex.Editor;
using Talribex.Render;
using Talribex.UnitAttrib;
using Talribex.AI;
using Talribex.Physic;
using Talribex.Item;
using Talribex.Effect;
using Talribex.Light;

namespace Night
{
	public class HeroSpine : StageActObj
	{
		private const float MAX_BLADE_LIGHT_SIZE = 15f;

		private const float DEF_BLADE_SPELL_TIME = 0.35f;

		private const float MAX_BLADE_SPELL_TIME = 3f;

		private const float ACCU_REGEN_DELAY = 0.8f;

		public ItemBag itemBag = new ItemBag(false);

		public Talribex.UnitAttrib.LevelExp levelExp = new Talribex.UnitAttrib.LevelExp();

		private float regenSP;

		public EnchantControl enchantControl;

		private HeroSpine.BLADE_STATE bladeState;

		private float bladeSpellTime;

		public BLADE_SPELL curBladeSpell;

		private EffectInfo bladeEnchantInfo;

		private GrowLight curBladeLight;

		private Point bladeSpellPos;

		public Talribex.UnitAttrib.Equipments equipments;

		private float criticalRate;

		private HitRate hitRate = new HitRate();

		private const float REGEN_TIME_RATE = 10f;

		private const float ACCU_REGEN_TIME_RATE = 60f;

		private const float MAX_ACCU_REGEN_TIME = 4f;

		private float accuRegenTime;

		/// <summary>
		/// The item bag is shared with equipments, and the one GrowLight instance is handed to
		/// EnchantControl as well as driven by the blade code here, so both act on the same light.
		/// </summary>
		public HeroSpine()
		{
			Talribex.UnitAttrib.LevelExp.Init();
			this.equipments = new Talribex.UnitAttrib.Equipments(this.itemBag);
			this.defZ = 0f;
			this.filePathName = "Character/HeroSpine";
			this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			this.bUseInput = true;
			this.bNoWriteEditor = true;
			this.bNoAutoRelease = true;
			this.mRecordMode = StageObj.RecordMode.PLAYER;
			this.selfCollideBit = 2;
			this.targetCollideBit = 5;
			this.attackTargetFlag = 4;
			base.queryUnitAttr(true);
			base.queryActiveOverlapGroup();
			base.queryPassiveOverlap(1);
			base.queryLightMask("Light/ObjLight_HeroSpine");
			this.curBladeLight = new GrowLight(MAX_BLADE_LIGHT_SIZE, 1f, 0.02f, 0.1f, 0.1f);
			this.enchantControl = new EnchantControl(this.curBladeLight);
		}

		/// <summary>
		/// A positive cost is paid in full when SP covers it; otherwise any leftover SP is drained
		/// to zero and the call still succeeds, so only empty SP fails. SP 3 with cost 5 leaves SP
		/// 0 and returns true. A cost of zero or less returns true and leaves SP unchanged.
		/// </summary>
		public bool useSP(int cost)
		{
			if (cost > 0)
			{
				if (this.unitAttr.SP.cur >= cost)
				{
					this.unitAttr.SP.cur -= cost;
					return true;
				}
				if (this.unitAttr.SP.cur > 0)
				{
					this.unitAttr.SP.cur = 0;
					return true;
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		public void toggleMainWeapon()
		{
		}

		public void useItemInBag(int offset)
		{
		}

		public void unEquip(int offset)
		{
		}

		public float getATKDEFRate(Talribex.UnitAttrib.UnitAttrib ua)
		{
			return 1f;
		}

		private int getWeaponATK()
		{
			return 0;
		}

		private int getWeaponAttrATK()
		{
			return 0;
		}

		public int getTotalATK()
		{
			return this.getWeaponATK() + this.getWeaponAttrATK();
		}

		private int getDEF(ItemSlot slot)
		{
			if (slot == null)
			{
				return 0;
			}
			return 0;
		}

		private int getAttrDEF(ItemSlot slot)
		{
			if (slot == null)
			{
				return 0;
			}
			return 0;
		}

		private int getArmorDEF()
		{
			return 0;
		}

		public int getTotalDEX()
		{
			return this.unitAttr.DEX.point;
		}

		public int getTotalLUCK()
		{
			return this.unitAttr.LUCK.point;
		}

		/// <summary>
		/// criticalRate is stored as a percentage, so it is scaled to a 0..1 fraction for HitRate;
		/// this only reads the stored value, which calcCriticalRate refreshes.
		/// </summary>
		public bool checkCritical()
		{
			this.hitRate.setRate(this.criticalRate / 100f);
			return this.hitRate.check();
		}

		/// <summary>
		/// With a base of 5, a per-point rate of 1 and DEX 10, num is 0.05 + 0.10 = 0.15 and
		/// criticalRate becomes 15.
		/// </summary>
		public void calcCriticalRate()
		{
			float num = (float)Talribex.UnitAttrib.UnitAttrib.BASIC_CRITICAL_HIT_RATE / 100f;
			num += (float)this.getTotalDEX() * (float)Talribex.UnitAttrib.UnitAttrib.DEX_2_CRITICAL_HIT_RATE / 100f;
			this.criticalRate = num * 100f;
		}

		public int getCriticalDmgRate()
		{
			return Talribex.UnitAttrib.UnitAttrib.BASIC_CRITICAL_DMG_RATE + this.getTotalLUCK() * Talribex.UnitAttrib.UnitAttrib.LUCK_2_CRITICAL_DMG_RATE;
		}

		public int getResist(ItemSlot slot, ItemNight.ELEMENT element)
		{
			if (slot == null)
			{
				return 0;
			}
			return 0;
		}

		/// <summary>
		/// Resistance comes only from FAITH points times FAITH_2_RESIST, so every element yields
		/// the same value here.
		/// </summary>
		public int getResist(ItemNight.ELEMENT element)
		{
			int num = 0;
			return num + this.unitAttr.FAITH.point * Talribex.UnitAttrib.UnitAttrib.FAITH_2_RESIST;
		}

		private int getRingCriticalRate(ItemSlot slot)
		{
			if (slot == null)
			{
				return 0;
			}
			return 0;
		}

		private int getRingExtDmgRate(ItemSlot slot)
		{
			if (slot == null)
			{
				return 0;
			}
			return 0;
		}

		public int getExtDmgRate()
		{
			return 0;
		}

		public int getRingExtDefRate(ItemSlot slot)
		{
			if (slot == null)
			{
				return 0;
			}
			return 0;
		}

		public int getExtDefRate()
		{
			return 0;
		}

		public Point getSubWeaponPos()
		{
			return this.aniObj.getLinkPos("sub_weapon");
		}

		public bool isBladeSpellReady()
		{
			return this.bladeState == HeroSpine.BLADE_STATE.READY;
		}

		/// <summary>
		/// Null checks let this run before any spell has been started.
		/// </summary>
		public void cancelBladeSpell()
		{
			this.bladeState = HeroSpine.BLADE_STATE.NONE;
			this.bHoldAct = false;
			if (this.bladeEnchantInfo != null)
			{
				this.bladeEnchantInfo.instantFade();
			}
			if (this.curBladeLight != null)
			{
				this.curBladeLight.beginClose();
			}
		}

		/// <summary>
		/// Being hit cancels the blade spell; the base overlap handler is not called.
		/// </summary>
		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{
			this.cancelBladeSpell();
		}

		/// <summary>
		/// The popped spell picks the hand effect name. The effect is spawned at the bone23
		/// position, flipped when facing left, and it stays until instantFade is called. The timer
		/// restarts at 0 for doBladeState.
		/// </summary>
		public void beginBladeSpellTime()
		{
			if (this.enchantControl.hasSpell())
			{
				this.bladeState = HeroSpine.BLADE_STATE.PREPARE;
				this.curBladeSpell = this.enchantControl.popOneSpell();
				this.bladeSpellTime = 0f;
				this.bladeSpellPos = this.aniObj.getBonePosSpine("bone23", this.pos, 1f, this.bFaceRight);
				this.bladeSpellPos.shift(this.pos);
				EffectInfo.FLIP flip = (!this.bFaceRight) ? EffectInfo.FLIP.LEFT_RIGHT : EffectInfo.FLIP.NULL;
				this.bladeEnchantInfo = Talribex.Effect.EffectMan.AddEffectInternal(EnchantControl.vHandName[(int)this.curBladeSpell], 9999f, 2f, this.bladeSpellPos, -2f, flip);
				Game.theOne.stage.baseData.bloomParam.darken();
				this.curBladeLight.beginGrow();
			}
		}

		/// <summary>
		/// Only a READY spell is consumed here, on the first target hit, and the method then
		/// returns true; in any other state it returns false and changes nothing. passiveObj is
		/// cast directly to StageActObj.
		/// </summary>
		public override bool doHurtEffect(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
		{
			StageActObj stageActObj = (StageActObj)passiveObj;
			if (this.bladeState == HeroSpine.BLADE_STATE.READY)
			{
				EffectInfo.FLIP flip = (!this.bFaceRight) ? EffectInfo.FLIP.LEFT_RIGHT : EffectInfo.FLIP.NULL;
				this.bladeState = HeroSpine.BLADE_STATE.NONE;
				Talribex.Effect.EffectMan.AddEffectInternal(EnchantControl.vHitName[(int)this.curBladeSpell], 4f, 2f, stageActObj.centerPos, -2f, flip);
				this.hurtShake = Talribex.SideScroller.SHAKE.MEDIUM;
				Game.theOne.stage.baseData.bloomParam.flash(stageActObj.centerPos);
				return true;
			}
			return false;
		}

		private void timeControlPre(StageInfo info)
		{
		}

		/// <summary>
		/// bone23's position is shifted by pos to get a stage position for the light and, when
		/// present, the enchant effect.
		/// </summary>
		private void doBladeLight()
		{
			this.bladeSpellPos = this.aniObj.getBonePosSpine("bone23", this.pos, 1f, this.bFaceRight);
			this.bladeSpellPos.shift(this.pos);
			this.curBladeLight.setPos(this.bladeSpellPos);
			if (this.bladeEnchantInfo != null)
			{
				this.bladeEnchantInfo.setPosition(this.bladeSpellPos);
			}
		}

		/// <summary>
		/// In PREPARE, holding SPECIAL_ATTACK keeps the hero held and the screen dark while time
		/// still accumulates. Once the key is released, time past 0.35 s goes straight to READY;
		/// otherwise the state becomes AUTO_USE, which holds until 0.35 s. With 0.1 s frames and no
		/// key, the first frame enters AUTO_USE and the fourth, at 0.4 s, reaches READY. The READY
		/// transitions rely on bladeEnchantInfo set by beginBladeSpellTime.
		/// </summary>
		private void doBladeState(StageInfo info)
		{
			KeyMan keyMan = null;
			if (info.keyMan != null)
			{
				keyMan = (KeyMan)info.keyMan;
			}
			if (this.bladeState == HeroSpine.BLADE_STATE.PREPARE)
			{
				this.doBladeLight();
				this.bladeSpellTime += info.timeInfo.timePass;
				if (keyMan != null && keyMan.isDown(KeyMan.CMD.SPECIAL_ATTACK))
				{
					this.bHoldAct = true;
					Game.theOne.stage.baseData.bloomParam.keepDarken();
					return;
				}
				if (this.bladeSpellTime > DEF_BLADE_SPELL_TIME)
				{
					this.bladeState = HeroSpine.BLADE_STATE.READY;
					this.bladeEnchantInfo.instantFade();
					this.bHoldAct = false;
					this.curBladeLight.beginClose();
					return;
				}
				this.bladeState = HeroSpine.BLADE_STATE.AUTO_USE;
				this.bHoldAct = true;
				Game.theOne.stage.baseData.bloomParam.keepDarken();
			}
			else
			{
				if (this.bladeState == HeroSpine.BLADE_STATE.AUTO_USE)
				{
					this.doBladeLight();
					this.bladeSpellTime += info.timeInfo.timePass;
					if (this.bladeSpellTime > DEF_BLADE_SPELL_TIME)
					{
						this.bladeState = HeroSpine.BLADE_STATE.READY;
						this.bladeEnchantInfo.instantFade();
						this.bHoldAct = false;
						this.curBladeLight.beginClose();
						return;
					}
					this.bHoldAct = true;
					Game.theOne.stage.baseData.bloomParam.keepDarken();
					return;
				}
				// In NONE and READY the light still follows the bone.
				this.doBladeLight();
			}
		}

		/// <summary>
		/// The NPC search box is the hero rect moved two widths ahead in the facing direction;
		/// pressing ATTACK there starts the NPC's script under a fixed name.
		/// </summary>
		private bool doNPC(StageInfo info)
		{
			KeyMan keyMan = (KeyMan)info.keyMan;
			if (keyMan != null)
			{
				Talribex.Geometry.Rect area = this.rect;
				if (this.bFaceRight)
				{
					area.shift(this.rect.width * 2f, 0f);
				}
				else
				{
					area.shift(-this.rect.width * 2f, 0f);
				}
				NPC npc = (NPC)info.stage.getObjInArea(SID.NPC, area);
				if (npc != null && keyMan.isPress(KeyMan.CMD.ATTACK))
				{
					npc.beginScript("\u4e92\u52d5");
					return true;
				}
			}
			return false;
		}

		private bool doSavePoint(StageInfo info)
		{
			KeyMan keyMan = (KeyMan)info.keyMan;
			if (keyMan != null)
			{
				SavePoint savePoint = (SavePoint)info.stage.getObjInArea(SID.SAVE_POINT, this.rect);
				if (savePoint != null && keyMan.isPress(KeyMan.CMD.ATTACK))
				{
					savePoint.onTouch(true);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A successful NPC or save-point interaction returns before base.preWork, the jump-down
		/// check and the light update, so none of those run that frame.
		/// </summary>
		public override void preWork(StageInfo info)
		{
			this.doBladeState(info);
			if (this.doNPC(info))
			{
				return;
			}
			if (this.doSavePoint(info))
			{
				return;
			}
			KeyMan keyMan = (KeyMan)info.keyMan;
			base.preWork(info);
			this.doJumpDownPlatform(info);
			if (keyMan != null)
			{
				this.timeControlPre(info);
			}
			this.curBladeLight.preWork(info.timeInfo.timePass);
		}

		private void doWeaponTrail(StageInfo info)
		{
		}

		private static int[] vBlockObjID = new int[]
		{
			SID.MINION_A,
			SID.PIKEMEN,
			SID.CROSSBOW_MAN,
			SID.HEAVY_KNIGHT,
			SID.BOSS_A,
			SID.BIG_RAT,
			SID.GHOUL,
			SID.CAGE_MAN,
			SID.MINER,
			SID.SKELETON_BOW,
			SID.SKELETON_SWORD,
			SID.SKELETON_SHIELD
		};

		/// <summary>
		/// The action-name check uses a fixed substring; the hero is lowered by 0.1 before the
		/// named jump action starts.
		/// </summary>
		private bool doJumpDownPlatform(StageInfo info)
		{
			Action action = (Action)this.actSys.curAct;
			KeyMan keyMan = (KeyMan)info.keyMan;
			if (keyMan != null && this.hitGroundInfo != null && this.hitGroundInfo.highFloor != null && this.hitGroundInfo.highFloor.type == Floor.TYPE.PLATFORM && action.name.IndexOf("\u8e72\u4e0b") >= 0 && keyMan.isDown(KeyMan.CMD.DOWN) && keyMan.isPress(KeyMan.CMD.JUMP))
			{
				Point point = this.pos;
				point.y -= 0.1f;
				this.setPos(point);
				this.actSys.startAct("\u8df3\u8e8d/\u5f80\u4e0b");
				return true;
			}
			return false;
		}

		/// <summary>
		/// A negative costSP means regeneration at a multiplier of -costSP/10. After 0.8 s,
		/// accumulated time, capped at 4 s, adds a bonus: with costSP -10, dt 0.1 and accuRegenTime
		/// 1.0, regenSP gains 1 + 6 = 7, so 7 SP are added. Only the whole part is added. The
		/// carried fraction is multiplied again next frame, so with a multiplier of 0.5 the 7
		/// becomes 3.5, adding 3 and keeping 0.5. A non-negative costSP resets the accumulated
		/// time.
		/// </summary>
		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			Action action = (Action)this.actSys.curAct;
			if (action.costSP < 0)
			{
				float num = (float)(-(float)action.costSP) / 10f;
				this.accuRegenTime += info.timeInfo.timePass;
				if (this.accuRegenTime > ACCU_REGEN_DELAY)
				{
					if (this.accuRegenTime > MAX_ACCU_REGEN_TIME)
					{
						this.accuRegenTime = MAX_ACCU_REGEN_TIME;
					}
					this.regenSP += info.timeInfo.timePass * REGEN_TIME_RATE + this.accuRegenTime * ACCU_REGEN_TIME_RATE * info.timeInfo.timePass;
					this.regenSP *= num;
					float num2 = (float)((int)this.regenSP);
					this.regenSP -= num2;
					this.unitAttr.SP.add((int)num2);
				}
			}
			else
			{
				this.accuRegenTime = 0f;
			}
			this.doSoftBlockX(HeroSpine.vBlockObjID, info);
			this.doWeaponTrail(info);
			if (this.hasAI())
			{
				return;
			}
			// Without AI, pending action notifies are popped and discarded every frame.
			AE_Notify notify = this.actSys.popNotify();
			while (notify != null)
			{
				notify = this.actSys.popNotify();
			}
		}

		/// <summary>
		/// Field order is a byte, position, facing, item bag, equipments, level/exp and unit
		/// attributes; readSave must read the same order.
		/// </summary>
		public override void writeSave(BinWriter io)
		{
			base.writeSave(io);
			byte value = 0;
			io.write(value);
			this.pos.write(io);
			io.write(this.bFaceRight);
			this.itemBag.write(io);
			this.equipments.write(io);
			this.levelExp.write(io);
			this.unitAttr.write(io);
		}

		public override void readSave(BinReader io)
		{
			base.readSave(io);
			byte b = io.readByte();
			Point point = default(Point);
			point.read(io);
			this.setPos(point);
			this.bFaceRight = io.readBool();
			this.itemBag.read(io);
			this.equipments.read(io);
			this.levelExp.read(io);
			this.unitAttr.read(io);
		}

		/// <summary>
		/// calcCriticalRate runs before the critical label so the shown rate reflects current DEX.
		/// </summary>
		public void makeATKGUI()
		{
			ED_GUI.Space();
			ED_GUI.Space();
			ED_GUI.Space();
			ED_GUI.LabelField("\u6b66\u5668\u50b7\u5bb3\u529b : " + this.getWeaponATK(), 200f);
			ED_GUI.LabelField("\u6b66\u5668\u5c6c\u6027\u50b7\u5bb3\u529b : " + this.getWeaponAttrATK(), 200f);
			ED_GUI.LabelField("\u9632\u5177\u6e1b\u50b7 : " + this.getArmorDEF(), 200f);
			ED_GUI.LabelField("\u984d\u5916\u50b7\u5bb3\u52a0\u6210 : " + this.getExtDmgRate() + "%", 200f);
			ED_GUI.LabelField("\u984d\u5916\u9632\u79a6\u52a0\u6210 : " + this.getExtDefRate() + "%", 200f);
			this.calcCriticalRate();
			ED_GUI.LabelField("\u7206\u64ca\u6a5f\u7387 : " + this.criticalRate + "%", 200f);
			ED_GUI.LabelField("\u7206\u64ca\u50b7\u5bb3\u6bd4 : " + this.getCriticalDmgRate() + "%", 200f);
			ED_GUI.Space();
			ED_GUI.LabelField("\u706b\u62b5 : " + this.getResist(ItemNight.ELEMENT.FIRE) + "%", 200f);
			ED_GUI.LabelField("\u51b0\u62b5 : " + this.getResist(ItemNight.ELEMENT.ICE) + "%", 200f);
			ED_GUI.LabelField("\u96f7\u62b5 : " + this.getResist(ItemNight.ELEMENT.THUNDER) + "%", 200f);
			ED_GUI.LabelField("\u6bd2\u62b5 : " + this.getResist(ItemNight.ELEMENT.POISON) + "%", 200f);
			ED_GUI.LabelField("\u51fa\u8840\u62b5 : " + this.getResist(ItemNight.ELEMENT.BLEED) + "%", 200f);
		}

		private enum BLADE_STATE
		{
			NONE,
			PREPARE,
			AUTO_USE,
			READY
		}
	}
}
