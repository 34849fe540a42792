/*
 * Turns a key trigger into the start of a linked action. For the hero, bow combo stages fall back
 * to the first stage when the bow skill level is too low. Airborne sword or dagger attacks rotate
 * through three air-attack stages. For the hero, the action must also pass skill or sign checks
 * and pay its SP cost; SP is restored if the start fails. If a combo key is set, it must match
 * first. After a successful start, the turn mode may set or flip facing.
 */
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Input;
using Talribex.IO;
using Talribex.Item;

namespace Night {
public class AE_Key : Talribex.ActSystem.AE_Key {
	/// <summary>
	/// Applied only after a successful start: CONTROL faces the combo direction, AUTO_FLIP reverses
	/// the current facing, NULL leaves it.
	/// </summary>
	private enum TURN {
		NULL,
		CONTROL,
		AUTO_FLIP
	}

	private static string[] vTurnStr = new string[3] { "無", "控制", "自動" };

	/// <summary>
	/// Both tables are indexed by the action system's curAirAttackOffset, which the code wraps so
	/// it stays within 0..2.
	/// </summary>
	private static string[] vSwordAirAttckActName = new string[3] { "空中/攻擊/第一段", "空中/攻擊/第二段", "空中/攻擊/第三段/起始" };

	private static string[] vDggerAirAttckActName = new string[3] { "空中/攻擊/第一段", "空中/攻擊/第二段", "空中/攻擊/第三段/起始" };

	public string actName = "";

	private ComboKey.SUB comboKey;

	private TURN turn;

	private string _needSkillName = "";

	private SkillTree.GROUP _skillGroup;

	private int _skillLevel;

	private string _needSignName = "";

	public AE_Key() {
	}

	public AE_Key(short cmd, KS state, string _actName)
		: base(cmd, state) {
		actName = _actName;
	}

	public override string getInfo() {
		// Keeps the last dot-separated segment of ToString(); for example, "Night.AE_Key" gives
		// "AE_Key : " followed by actName.
		string[] parts = ToString().Split('.');
		return parts[parts.Length - 1] + " : " + actName;
	}

	/// <summary>
	/// Follows a renamed action only when it is exactly the one this key links to.
	/// </summary>
	public override void updateActName(string oriName, string newName) {
		if (actName == oriName) {
			actName = newName;
		}
	}

	public override bool onTriggerKey(Talribex.ActSystem.ActInfo _info, bool bBladeSpell) {
		bool bComboChecked = false;
		KeyMan.CMD comboDir = KeyMan.CMD.NULL;
		KeyMan keyMan = (KeyMan)_info.keyMan;
		// With a combo key set, a missing key manager or a failed combo check against cmdB and the
		// current facing blocks the input entirely.
		if (comboKey != ComboKey.SUB.NULL) {
			if (keyMan == null) {
				return false;
			}
			if (!keyMan.comboKey.check(comboKey, (KeyMan.CMD)cmdB, _info.stageObj.bFaceRight)) {
				return false;
			}
			bComboChecked = true;
		}
		bool bSwordAirAttack = false;
		Hero hero = null;
		if (_info.stageObj is Hero) {
			hero = (Hero)_info.stageObj;
		}
		string key = actName;
		// Unless SkillTree.bEnableAll is set, the second stage needs bow skill level 1 and the
		// third needs level 2; at level 1, a third-stage request becomes the first stage.
		if (key == "攻擊/第二段/起始") {
			if (!SkillTree.bEnableAll && hero != null && hero.skillTree.getBowSkill0Level() < 1) {
				key = "攻擊/第一段/起始";
			}
		} else if (key == "攻擊/第三段/起始" && !SkillTree.bEnableAll && hero != null && hero.skillTree.getBowSkill0Level() < 2) {
			key = "攻擊/第一段/起始";
		}
		Action act = (Action)_info.sys.getAction(key);
		// Outside witch mode, cmdB 3 while not on ground or an object swaps in an air attack
		// chosen by the equipped weapon; other weapons keep the act found above.
		if (hero != null && !hero.isWitchMode() && cmdB == 3 && !_info.stageObj.bOnGroundOrObj) {
			ItemNight itemNight = null;
			ItemSlot curWeapon = hero.getCurWeapon();
			if (curWeapon != null && !curWeapon.bEmpty) {
				itemNight = (ItemNight)curWeapon.baseItem;
			}
			if (itemNight != null) {
				if (itemNight.weapon == ItemNight.WEAPON.SWORD) {
					// The sword offset advances only after the act actually starts, further below.
					act = (Action)_info.sys.getAction(vSwordAirAttckActName[_info.sys.curAirAttackOffset]);
					bSwordAirAttack = true;
				} else if (itemNight.weapon == ItemNight.WEAPON.DAGGER) {
					// The dagger offset advances here, before any check, wrapping from 2 back to
					// 0.
					act = (Action)_info.sys.getAction(vDggerAirAttckActName[_info.sys.curAirAttackOffset]);
					_info.sys.curAirAttackOffset++;
					if (_info.sys.curAirAttackOffset >= vDggerAirAttckActName.Length) {
						_info.sys.curAirAttackOffset = 0;
					}
				}
			}
		}
		if (act != null) {
			if (hero != null) {
				// Witch mode waives the skill need in both branches. When a skill is needed and
				// met, a checked combo is reset and its direction is kept for TURN.CONTROL. If no
				// skill is needed, the sign check then decides, but only when it in turn reports a
				// need.
				bool bCanUse = hero.checkSkill_Weapon(act.name, out var bNeedSkill, out var spell);
				if (hero.isWitchMode()) {
					bNeedSkill = false;
				}
				if (bNeedSkill) {
					if (bCanUse) {
						if (bComboChecked) {
							comboDir = keyMan.comboKey.reset();
						}
					} else {
						return false;
					}
				} else {
					bool bSignOk = hero.checkSign(act.name, out bNeedSkill);
					if (hero.isWitchMode()) {
						bNeedSkill = false;
					}
					bCanUse = ((!bNeedSkill) ? true : bSignOk);
				}
				// SP is captured before useSP so that a refused SP payment or a failed start
				// leaves the hero's SP as it was.
				int cur = hero.unitAttr.SP.cur;
				if (bCanUse) {
					if (!hero.useSP(act)) {
						hero.unitAttr.SP.cur = cur;
						return false;
					}
					// Success requires startAct to return an Action; any other result restores SP
					// and reports failure.
					if (_info.sys.startAct(act.name) is Action) {
						if (bSwordAirAttack) {
							_info.sys.curAirAttackOffset++;
							if (_info.sys.curAirAttackOffset >= vSwordAirAttckActName.Length) {
								_info.sys.curAirAttackOffset = 0;
							}
						}
						// comboDir stays NULL unless the skill branch reset a checked combo, so
						// CONTROL then leaves facing unchanged.
						if (turn == TURN.CONTROL) {
							if (comboDir == KeyMan.CMD.MOVE_RIGHT) {
								_info.stageObj.bFaceRight = true;
							} else if (comboDir == KeyMan.CMD.MOVE_LEFT) {
								_info.stageObj.bFaceRight = false;
							}
						} else if (turn == TURN.AUTO_FLIP) {
							_info.stageObj.bFaceRight = !_info.stageObj.bFaceRight;
						}
						return true;
					}
					hero.unitAttr.SP.cur = cur;
					return false;
				}
				return false;
			}
			// Non-hero objects skip the skill, sign and SP checks and start the act directly.
			return _info.sys.startAct(act.name) != null;
		}
		return false;
	}

	/// <summary>
	/// Version 5 layout after the base data: actName, skill name, skill level, sign name, then
	/// skill group, combo key and turn as single bytes.
	/// </summary>
	public override void write(BinWriter io) {
		base.write(io);
		byte ver = 5;
		io.write(ver);
		io.write(actName);
		io.write(_needSkillName);
		io.write(_skillLevel);
		io.write(_needSignName);
		io.write((byte)_skillGroup);
		io.write((byte)comboKey);
		io.write((byte)turn);
	}

	/// <summary>
	/// Each field is read only if the stored version is at least the one that added it; for
	/// example, version 2 data leaves skill group, combo key and turn at their existing values.
	/// </summary>
	public override void read(BinReader io) {
		base.read(io);
		byte ver;
		io.read(out ver);
		io.read(out actName);
		if (ver >= 1) {
			io.read(out _needSkillName);
			io.read(out _skillLevel);
		}
		if (ver >= 2) {
			io.read(out _needSignName);
		}
		if (ver >= 3) {
			_skillGroup = (SkillTree.GROUP)io.readByte();
		}
		if (ver >= 4) {
			comboKey = (ComboKey.SUB)io.readByte();
		}
		if (ver >= 5) {
			turn = (TURN)io.readByte();
		}
	}

	/// <summary>
	/// Does nothing in sound-only edit mode; otherwise edits the linked action, the combo key and
	/// the turn mode.
	/// </summary>
	public override void makeGUI(FN_ActionList fnActList) {
		if (!ActEvent.bOnyEditSound) {
			base.makeGUI(fnActList);
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("連接動作", 150f);
			actName = fnActList(actName);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("組合鍵", 150f);
			comboKey = (ComboKey.SUB)Talribex.Editor.ED_GUI.Popup((int)comboKey, ComboKey.vKeyStr, 150);
			Talribex.Editor.ED_GUI.EndHorizontal();
			Talribex.Editor.ED_GUI.BeginHorizontal();
			Talribex.Editor.ED_GUI.LabelField("轉向", 150f);
			turn = (TURN)Talribex.Editor.ED_GUI.Popup((int)turn, vTurnStr, 150);
			Talribex.Editor.ED_GUI.EndHorizontal();
		}
	}
}
}
