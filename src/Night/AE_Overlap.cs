/*
 * Defines an attack hit area for an action together with its damage, stun, shake and hit-feedback
 * tuning. When triggered, it registers the hit area as an active overlap on the acting object.
 * Heroes and Dephil attach their weapon trail and, for line collisions, the head and tail of their
 * weapon; the hero also copies in its current weapon element. Each trigger stores its overlap on
 * the act, so that a later trigger in the same group is skipped once one has already hit. Tuning
 * values are saved with version checks and edited in the GUI.
 */
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Item;
using SHAKE = Talribex.SideScroller.SHAKE;
using Talribex.Overlap;
using Talribex.Physic;
using UnityEngine;

namespace Night {
public class AE_Overlap : Talribex.ActSystem.AE_Overlap {
	public enum EFFECT {
		SWORD,
		AXE,
		DAGGER,
		BOW,
		PUNCH,
		KICK,
		COUNT
	}

	/// <summary>
	/// Damage multiplier where 1 means 100%, as its editor label states.
	/// </summary>
	public float atkRate = 1f;

	public float pauseTime = 0.18f;

	public float blockSPRate = 1f;

	/// <summary>
	/// Multiplies a monster's base hurt-gate attack in getMonsterATKHurtGate; saved from version 10
	/// on.
	/// </summary>
	private float atkHurtGateRate = 1f;

	public SHAKE shake;

	public float shakeTime;

	public EFFECT effect = EFFECT.AXE;

	public float hurtTime;

	/// <summary>
	/// Extra hurt-gate damage assigned at runtime for the hero; it is zeroed on every read.
	/// </summary>
	private int _extraHurtGateDmg;

	/// <summary>
	/// extHurtGateRate, element and bEnableHitBack are neither saved nor edited here; element is
	/// overwritten from the hero's weapon on each hero trigger.
	/// </summary>
	public float extHurtGateRate = 1f;

	public bool bCanFightBack = true;

	public ItemNight.ELEMENT element;

	public Talribex.Overlap.HURT_DIR hurtDir = Talribex.Overlap.HURT_DIR.FRONT;

	public bool bEnableHitBack = true;

	/// <summary>
	/// The popup index is cast straight to SHAKE, so this order must match the enum's values.
	/// </summary>
	public static string[] vShakeName = new string[6] { "NULL", "TINY", "SMALL", "MEDIUM", "LARGE", "HUGE" };

	private static string[] vEffect = new string[6] { "劍", "斧", "小刀", "箭", "拳", "踢" };

	private static string[] vHurtDirName = new string[2] { "雙向", "前方" };

	public float getAtkHurtGateRate() {
		return atkHurtGateRate;
	}

	/// <summary>
	/// Truncates toward zero: a base of 25 at rate 0.5 gives 12.
	/// </summary>
	public int getMonsterATKHurtGate(int baseATKHurtGate) {
		return (int)((float)baseATKHurtGate * atkHurtGateRate);
	}

	public int getHeroExtATKHurtGate() {
		return _extraHurtGateDmg;
	}

	public void setHeroExtATKHurtGate(int heroATKHurtGate) {
		_extraHurtGateDmg = heroATKHurtGate;
	}

	public override void updateActName(string oriName, string newName) {
	}

	public override void onTriggerOverlap(Talribex.ActSystem.ActInfo _info, float timeLen) {
		bool bHasPreOverlap = false;
		// Dodge-detect overlaps are ignored. A previous overlap that already hit and has the same
		// non-empty group name suppresses this trigger, so a group lands at most one hit per act.
		if (_info.act.preOverlapObj != null && _info.act.preOverlapObj.aeOverlap != null && _info.act.preOverlapObj.aeOverlap.hurt != HURT.DODGE_DETECT) {
			bHasPreOverlap = true;
			if (_info.act.preOverlapObj.bHitSuccess && _info.act.preOverlapObj.aeOverlap.groupName == groupName && groupName != "") {
				return;
			}
		}
		Talribex.Overlap.OverlapObj overlapObj = null;
		// Weapon trail, element and weapon line are taken from the stage's main object, cast to
		// Hero.
		if (_info.stageObj is Hero) {
			Hero hero = (Hero)Game.theOne.curStage.getMainObj();
			overlapObj = _info.stageObj.addActiveOverlap(_info.sys, hero.weaponTrail, this, timeLen, ((StageActObj)_info.stageObj).aniObj);
			element = hero.getCurWeaponElement();
			// LINE collisions follow the weapon's head and tail GameObjects instead of a fixed
			// shape.
			if (collide == COLLIDE.LINE) {
				GameObject head;
				GameObject tail;
				hero.getWeaponLine(out head, out tail);
				overlapObj.setWeaponHeadTail(head, tail);
			}
			ItemSlot curWeapon = hero.getCurWeapon();
			// For a weapon whose base item ID is 77, doThrowDagger77Ground runs only when no
			// earlier non-dodge overlap exists in this act.
			if (curWeapon != null && curWeapon.baseItem.ID == 77 && !bHasPreOverlap) {
				hero.doThrowDagger77Ground();
			}
		} else if (_info.stageObj is Dephil) {
			Dephil dephil = _info.stageObj as Dephil;
			overlapObj = _info.stageObj.addActiveOverlap(_info.sys, dephil.weaponTrail, this, timeLen, ((StageActObj)_info.stageObj).aniObj);
			if (collide == COLLIDE.LINE) {
				GameObject head2;
				GameObject tail2;
				dephil.getWeaponLine(out head2, out tail2);
				overlapObj.setWeaponHeadTail(head2, tail2);
			}
		} else {
			// Other objects get an overlap with no weapon trail.
			overlapObj = _info.stageObj.addActiveOverlap(_info.sys, null, this, timeLen, ((StageActObj)_info.stageObj).aniObj);
		}
		// Stored so the next trigger in this act can apply the group check above.
		_info.act.preOverlapObj = overlapObj;
	}

	public override void write(BinWriter io) {
		base.write(io);
		// Version 11 layout after the base data; read must consume fields in exactly this order.
		byte ver = 11;
		io.write(ver);
		io.write((byte)shake);
		io.write(atkRate);
		io.write(hurtTime);
		io.write(pauseTime);
		io.write(blockSPRate);
		io.write(shakeTime);
		io.write(_extraHurtGateDmg);
		io.write((byte)hurtDir);
		io.write(bCanFightBack);
		io.write(atkHurtGateRate);
		io.write((byte)effect);
	}

	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
		if (ver >= 1) {
			shake = (SHAKE)io.readByte();
		}
		if (ver >= 2) {
			io.read(out atkRate);
		}
		if (ver >= 3) {
			io.read(out hurtTime);
		}
		if (ver >= 4) {
			io.read(out pauseTime);
		}
		if (ver >= 5) {
			io.read(out blockSPRate);
		}
		if (ver >= 6) {
			io.read(out shakeTime);
		}
		if (ver >= 7) {
			io.read(out _extraHurtGateDmg);
		}
		// Runs for every version, so any stored value is discarded and only setHeroExtATKHurtGate
		// gives the field a value.
		_extraHurtGateDmg = 0;
		if (ver >= 8) {
			hurtDir = (Talribex.Overlap.HURT_DIR)io.readByte();
		}
		if (ver >= 9) {
			io.read(out bCanFightBack);
		}
		if (ver >= 10) {
			io.read(out atkHurtGateRate);
		}
		if (ver >= 11) {
			// Data older than version 11 keeps the field's initial value, AXE.
			effect = (EFFECT)io.readByte();
		}
	}

	public override void makeGUI(FN_ActionList fnActList) {
		// Sound-only edit mode hides all tuning fields.
		if (!ActEvent.bOnyEditSound) {
			base.makeGUI(fnActList);
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("震動/時間/方向", 160f);
			shake = (SHAKE)Talribex.Editor.ED_GUI.Popup((int)shake, vShakeName, 100);
			shakeTime = Talribex.Editor.ED_GUI.FloatField(shakeTime, 30);
			hurtDir = (Talribex.Overlap.HURT_DIR)Talribex.Editor.ED_GUI.Popup((int)hurtDir, vHurtDirName, 100);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("傷害%, 1=100%", 60f);
			atkRate = Talribex.Editor.ED_GUI.FloatField(atkRate, 50);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("受傷動作時間", 80f);
			hurtTime = Talribex.Editor.ED_GUI.FloatField(hurtTime, 50);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("擊中停頓時間", 80f);
			pauseTime = Talribex.Editor.ED_GUI.FloatField(pauseTime, 50);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("格擋SP消耗%", 80f);
			blockSPRate = Talribex.Editor.ED_GUI.FloatField(blockSPRate, 50);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("韌性削切%", 80f);
			atkHurtGateRate = Talribex.Editor.ED_GUI.FloatField(atkHurtGateRate, 50);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("可以被反擊(斬殺)", 100f);
			bCanFightBack = Talribex.Editor.ED_GUI.Toggle(bCanFightBack, 30);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("打擊特效", 100f);
			effect = (EFFECT)Talribex.Editor.ED_GUI.Popup((int)effect, vEffect, 80);
			Talribex.Editor.ED_GUI.EndHorizontal();
		}
	}
}
}
