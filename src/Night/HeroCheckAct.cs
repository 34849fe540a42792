/*
 * Decides whether the hero may switch from its current action to a requested one, and retunes the
 * requested action's damage rates, key windows and state timing from skill-tree levels for the
 * active weapon action system (vActSys index 0 sword, 1 axe, 2 dagger, 3 bow). onAlterChangeAct
 * may swap the requested name before the check runs. onCheckChangeAct also arms the
 * bPrepareUseItem and bPrepareUsePotion flags, which beginUseItem later reads and clears.
 * beginUseItem stores the chosen slot in useItemSlot and starts an action. doNotifyUseItem later
 * applies that slot's effect and consumes the stack. The same code handles entering doors and
 * timing the ground slide.
 */
using UnityEngine;
using Talribex.SideScroller;
using Talribex.GUI;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.UnitAttrib;
using Talribex.Item;
using Talribex.Effect;
using Talribex.Text;

namespace Night
{
	public partial class Hero : StageActObj
	{
		#region 動作特殊效果
		/// <summary>
		/// Axe-specific part of onCheckChangeAct; it returns true to reject the change. Every
		/// branch writes into the shared Action objects, so the values stay until the next time
		/// that action is requested.
		/// </summary>
		private bool onCheckChangeActAxe(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
		{
			bool bRejectChange = false;
			// Clears the temporary disable on the 攻擊/第四段 key each time 蓄力/下劈斬 is requested. This
			// happens before the 下劈斬 branch further down, so it runs even when that branch rejects
			// the slam.
			if (newAct.name == "蓄力/下劈斬")
			{
				((Action)newAct).getAE_Key("攻擊/第四段").bTmpDisable = false;
			}
			if (newAct.name == "攻擊/第四段")
			{
				float ftmp1 = 1;
				// The out value sets the two overlap damage rates. The return value becomes the
				// damage rate the hero takes during this action. Both depend on which action the
				// fourth hit follows.
				float ftmp2 = skillTree.getAxeSkill6AtkDmgBeHurtRate(out ftmp1, curAct.name);
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_UP, ftmp1);
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);
				((Action)newAct).beHurtDmgRate = ftmp2;
			}
			else if (newAct.name == "蓄力/上劈左" || newAct.name == "蓄力/上劈右")
			{
				float ftmp1 = skillTree.getAxeSkill4AtkRate();
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_UP, ftmp1);
			}
			else if (newAct.name == "蓄力/下劈斬")
			{
				float ftmp1 = skillTree.getAxeSkill5AtkRate();
				// A rate of 0 means skill 5 gives nothing, and the slam is refused. The charge
				// branch below also moves the slam key to 9999 in that case.
				if (ftmp1 == 0)
				{
					bRejectChange = true;
				}
				else
				{
					newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);
				}
			}
			else if (newAct.name == "蓄力/左" || newAct.name == "蓄力/右")
			{
				AE_State ae_state = (AE_State)newAct.getAE_State();
				if (ae_state != null)
				{
					// Converts the state's frame range into time, then sets bNoStop from axe skill
					// 1.
					ae_state.frameToTime();
					if (skillTree.getSkillLevel(SkillTree.GROUP.AXE, 1) > 0)
					{
						ae_state.bNoStop = true;
					}
					else
					{
						ae_state.bNoStop = false;
					}
				}
				
				// Key windows scale with the charge-time rate. For example, a frameRate of 0.5
				// gives 30 frames: the upward slashes can start in frames 0–30 and the slam from
				// frame 30 to 9999. Windows set to 9999 or 99999 stay out of reach for any action
				// shorter than that.
				float frameRate = skillTree.getAxeSkill2TimeRate();
				int rFrame = 60;
				
				
				// SkillTree.bEnableAll counts as every skill being learned, both here and in the
				// check below.
				bool bHasGatheringUp = (skillTree.vAxeSkill[5].curLevel > 0 || SkillTree.bEnableAll);
				
				// With vAxeSkill[4], releasing the charge early leads into 上劈左/右 and the strong
				// combo keys are pushed out of reach. Without it, the roles swap and 第一段強/第二段強
				// take the early window.
				if (skillTree.vAxeSkill[4].curLevel > 0 || SkillTree.bEnableAll)
				{
					if (bHasGatheringUp)
					{
						((Action)newAct).setAE_KeyFrame("蓄力/下劈斬", (int)(rFrame * frameRate), 9999);
					}
					else
					{
						((Action)newAct).setAE_KeyFrame("蓄力/下劈斬", 9999, 9999);
						// With no slam available, the charge ends into 站立.
						newAct.endActName = "站立";
					}
					((Action)newAct).setAE_KeyFrame("攻擊/第一段強", 99999, 99999);
					((Action)newAct).setAE_KeyFrame("攻擊/第二段強", 99999, 99999);
					
					((Action)newAct).setAE_KeyFrame("蓄力/上劈左", 0, (int)(rFrame * frameRate));
					((Action)newAct).setAE_KeyFrame("蓄力/上劈右", 0, (int)(rFrame * frameRate));
				}
				else
				{
					if (bHasGatheringUp)
					{
						((Action)newAct).setAE_KeyFrame("蓄力/下劈斬", (int)(rFrame * frameRate), 9999);
					}
					else
					{
						((Action)newAct).setAE_KeyFrame("蓄力/下劈斬", 9999, 9999);
						newAct.endActName = "站立";
					}
					
					((Action)newAct).setAE_KeyFrame("攻擊/第一段強", 0, (int)(rFrame * frameRate));
					((Action)newAct).setAE_KeyFrame("攻擊/第二段強", 0, (int)(rFrame * frameRate));
					
					((Action)newAct).setAE_KeyFrame("蓄力/上劈左", 99999, 99999);
					((Action)newAct).setAE_KeyFrame("蓄力/上劈右", 99999, 99999);
				}

			}
			else if (newAct.name == "橫掃/第一段" || newAct.name == "橫掃/第二段")
			{
				// Skill 3 shortens the key frame that chains the two sweep hits (base 20 and 28
				// frames). For example, if the reduction converts to 5 frames, the second sweep
				// can follow from frame 15.
				if (newAct.name == "橫掃/第一段")
					((Action)newAct).getAE_Key("橫掃/第二段").workFrame = 20 - ActEvent.timeToFrame(skillTree.getAxeSkill3DecTime());
				else
					((Action)newAct).getAE_Key("橫掃/第一段").workFrame = 28 - ActEvent.timeToFrame(skillTree.getAxeSkill3DecTime());
			}
			else if (newAct.name == "旋風斬/起始" || newAct.name == "旋風斬/循環")
			{
				float ftmp1 = skillTree.getAxeSkill8AtkRate();
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);
			}
			else if (newAct.name == "旋風斬/起始位移")
			{
				float ftmp1 = skillTree.getAxeSkill8AtkRate();
				if (ftmp1 == 0)
				{
					bRejectChange = true;
				}
				else
				{
					newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);
				}
			}
			else if (newAct.name == "旋風斬/結束")
			{
				// The ending runs 25 frames when skill 9 adds no damage and 77 when it does.
				// onAlterChangeAct uses the same zero check to send 站立 to 旋風斬/煞車.
				float ftmp1 = skillTree.getAxeSkill9AtkRate();
				if (ftmp1 == 0)
				{
					newAct.frameEnd = 25;
				}
				else
				{
					newAct.frameEnd = 77;
					newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);
				}
			}
			else if (newAct.name == "空中攻擊/起始" || newAct.name == "空中攻擊/循環")
			{
				float ftmp1 = skillTree.getAxeSkill10AtkRateA();
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);
			}
			else if (newAct.name == "空中攻擊/結束")
			{
				float ftmp1 = skillTree.getAxeSkill10AtkRateB();
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, ftmp1);

				float ftmp2 = skillTree.getAxeSkill11AtkRate();
				// A shock wave spawns only when skill 11 has a positive rate. When facing left, it
				// starts 8.5 units to the left of pos.
				if (ftmp2 > 0)
				{
					Point pos2 = pos;
					if (!bFaceRight)
					{
						pos2.x -= 8.5f;
					}
					new AxeShockWave(pos2, ftmp2);
				}
			}
			
			
			
			return bRejectChange;
		}
		
		/// <summary>
		/// The first air shot and the air scatter share airFirstShotClock. Either one is refused
		/// while the clock runs, and a granted one restarts it.
		/// </summary>
		private bool onCheckChangeActBow(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
		{
			bool bRejectChange = false;
			if (newAct.name == "空中/攻擊/第一段" || newAct.name == "空中/散射")
			{
				if (!airFirstShotClock.bEnd)
				{
					bRejectChange = true;
				}
				else
				{
					airFirstShotClock.restart();
				}
			}
			return bRejectChange;
		}
		
		private bool onCheckChangeActDagger(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
		{
			bool bRejectChange = false;
			
			if (newAct.name == "重攻擊/第一段")
			{
				float dmg2 = 0;
				float dmg3 = 0;
				float dmg4 = 0;
				// The three out values go to overlap indices 0, 1 and 2, one rate per hit of the
				// heavy attack.
				skillTree.getDaggerSkill5DmgRate(out dmg2, out dmg3, out dmg4);



				newAct.setAE_OverlapDmgRate(0, dmg2);
				newAct.setAE_OverlapDmgRate(1, dmg3);
				newAct.setAE_OverlapDmgRate(2, dmg4);
			}
			else if (newAct.name == "重攻擊/第二段")
			{
				AE_State ae_state = (AE_State)newAct.getAE_State();
				// Uses the state's beginFrame as input and writes its endFrame through out. It
				// then converts the new frames to time. The action must have an AE_State.
				float dmg3 = skillTree.getDaggerSkill6DmgRateDodgeTime(ae_state.beginFrame, out ae_state.endFrame);
				ae_state.frameToTime();
				
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, dmg3);
			}
			else if (newAct.name == "空中/攻擊/第三段/循環")
			{
				float dmgRate = skillTree.getDaggerSkill10DmgRate();
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, dmgRate);
			}
			else if (newAct.name == "空中/攻擊/第三段/落地攻擊")
			{
				float dmgRate = skillTree.getDaggerSkill11DmgRate();
				newAct.setAE_OverlapDmgRate(AE_Overlap.HURT.HIT_FALL_BACK, dmgRate);
			}
			else if (newAct.name == "連刺/起始")
			{
				// The 翻滾 key window defaults to frame 9999. Dagger skill 8 changes it to -1.
				int beginFrame = 9999;
				int endFrame = 9999;
				
				if (skillTree.getDaggerSkill8Enable())
				{
					beginFrame = -1;
					endFrame = -1;
				}
				
				float dmgRate = skillTree.getDaggerSkill7DmgRate();
				
				Debug.Log("skillTree.getDaggerSkill7DmgRate() : " + dmgRate);
				
				// Skill values are written into the loop and end actions of the thrust chain when
				// 連刺/起始 is requested, not when each of those actions starts. They therefore
				// reflect the skill levels at chain start.
				Action action1 = (Action)actSys.getAction("連刺/循環1");
				action1.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, dmgRate);
				AE_Key ae_key1 = action1.getAE_Key("翻滾");
				ae_key1.beginFrame = beginFrame;
				ae_key1.endFrame = endFrame;
				ae_key1.frameToTime();
		
				
				Action action2 = (Action)actSys.getAction("連刺/循環2");
				action2.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, dmgRate);
				AE_Key ae_key2 = action2.getAE_Key("翻滾");
				ae_key2.beginFrame = beginFrame;
				ae_key2.endFrame = endFrame;
				ae_key2.frameToTime();
				
				Action action3 = (Action)actSys.getAction("連刺/循環3");
				action3.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, dmgRate);
				AE_Key ae_key3 = action3.getAE_Key("翻滾");
				ae_key3.beginFrame = beginFrame;
				ae_key3.endFrame = endFrame;
				ae_key3.frameToTime();
				
				Action action4 = (Action)actSys.getAction("連刺/結束");
				action4.setAE_OverlapDmgRate(AE_Overlap.HURT.NORMAL_BACK, dmgRate);
				AE_Key ae_key4 = action4.getAE_Key("翻滾");
				// 連刺/結束 may lack a 翻滾 key, so only this one is null-checked.
				if (ae_key4 != null)
				{
					ae_key4.beginFrame = beginFrame;
					ae_key4.endFrame = endFrame;
					ae_key4.frameToTime();
				}
				
			}
			else if (newAct.name == "一閃預備")
			{
				AE_FightBack ae_fightBack = (AE_FightBack)newAct.getAE_FightBack();
				AE_State ae_state = (AE_State)newAct.getAE_State();
				// With dagger skill 9, the counter window covers frames 0–3 and the state starts
				// at 4. Without it, the counter window moves to 9999 and the state starts at frame
				// 0. Both are converted to time afterwards.
				if (skillTree.getSkillLevel(SkillTree.GROUP.DAGGER, 9) > 0)
				{
					ae_fightBack.beginFrame = 0;
					ae_fightBack.endFrame = 3;
					ae_state.beginFrame = 4;
				}
				else
				{
					ae_fightBack.beginFrame = 9999;
					ae_fightBack.endFrame = 9999;
					ae_state.beginFrame = 0;
				}
				ae_state.frameToTime();
				ae_fightBack.frameToTime();
			}
			
			return bRejectChange;
		}
		#endregion
		
		
		
		
		
		#region 繼上一個動作
		/// <summary>
		/// Uses the current action's name as the origin.
		/// </summary>
		public string onAlterChangeAct(string newActName)
		{
			return onAlterChangeAct(actSys.curAct.name, newActName);
		}
		
		/// <summary>
		/// Returns the action name to use in place of newActName. In deep mud, 跑步 becomes 泥淖. With
		/// the axe, going from 旋風斬/結束 to 站立 becomes 旋風斬/煞車 when skill 9 rate is 0.
		/// </summary>
		public string onAlterChangeAct(string oriActName, string newActName)
		{
			if (isInDeepMud() && newActName == "跑步")
			{
				return "泥淖";
			}

			if (actSys == vActSys[1])
			{
				if (newActName == "站立" && oriActName == "旋風斬/結束" && skillTree.getAxeSkill9AtkRate() == 0)
				{
					newActName = "旋風斬/煞車";
				}
			}

			return newActName;
		}
		#endregion
		
		#region 是否允許改變動作
		/// <summary>
		/// Returns true to allow the change. The order of checks matters. Witch mode and a null
		/// curAct allow at once. Several one-shot flags are used up only when their check is
		/// reached. The weapon handlers edit action data even if a later check refuses the change.
		/// </summary>
		public bool onCheckChangeAct(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
		{
			if (isWitchMode() == true)
				return true;

			if (curAct == null)
				return true;

			// Any action whose name contains 受傷 is refused while either body edge touches a
			// ceiling.
			if (newAct.name.IndexOf("受傷") >= 0 && isBodyHitCeiling() == true)
			{
				return false;
			}
		
			if (newAct.name == "戰技/閃避攻擊")
			{
				// The dodge attack uses up bRefreshAirDagger. Without the flag it is refused until
				// the flag is set again.
				if (bRefreshAirDagger)
				{
					bRefreshAirDagger = false;
				}
				else
				{
					return false;
				}
			}
			
			// In the bow system, each air attack group is allowed once per refresh flag. Returning
			// true here skips every later check, including onCheckChangeActBow.
			if (actSys == vActSys[3])
			{
				if (newAct.checkName(skillTree.vAirAttack1Name))
				{
					if (bRefreshAirAttack1)
					{
						bRefreshAirAttack1 = false;
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (newAct.checkName(skillTree.vAirAttack2Name))
				{
					if (bRefreshAirAttack2)
					{
						bRefreshAirAttack2 = false;
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (newAct.checkName(skillTree.vAirAttack3Name))
				{
					if (bRefreshAirAttack3)
					{
						bRefreshAirAttack3 = false;
						return true;
					}
					else
					{
						return false;
					}
				}
			}


			// While postFallBackActClock runs and the current action is a fall action, names
			// listed in vFallActExtConnect are refused. Every other name is allowed at once.
			if (postFallBackActClock.bEnd == false)
			{
				if (curAct.checkName(vFallActName))
				{
					bool bTmp = true;
					for (int i = 0 ; i < vFallActExtConnect.Length ; i++)
					{
						if (newAct.name == vFallActExtConnect[i])
						{
							bTmp = false;
							break;
						}
					}
					return bTmp;
				}
			}


			// Double jump and air dash are allowed once learned. Under bEnableAll they need their
			// refresh flag, which is not cleared here.
			if (newAct.name == SignTable.DOUBLE_JUMP_ACT_NAME)
			{
				if (signTable.bDoubleJump)
				{
					return true;
				}
				else if (SignTable.bEnableAll)
				{
					if (signTable.bRefreshDoubleJump)
					{
						return true;
					}
				}
				return false;
			}
			else if (newAct.name == SignTable.AIR_DASH_ACT_NAME)
			{
				if (signTable.bAirDash)
				{
					return true;
				}
				else if (SignTable.bEnableAll)
				{
					if (signTable.bRefreshAirDash)
					{
						return true;
					}
				}
				return false;
			}

			
			if (curAct.name == "蹲下/待機")
			{
				// From crouch idle, any change is refused if a segment from pos to 4 units higher
				// meets a ceiling.
				Line line = new Line(pos, pos);
				line.p2.y += 4;
				Point hitPos = new Point();
				Talribex.Physic.Floor area = Game.theOne.curStage.physicMan.checkCeiling(line, ref hitPos);
				if (area != null)
				{
					return false;
				}
			}
			
			if (newAct != null)
			{
				bool bRejectChange = false;
				// Each weapon handler returns true to reject. A system not matched here skips this
				// step.
				if (actSys == vActSys[0])		// 劍
				{
					bRejectChange = onCheckChangeActSword(newAct, curAct);
				}
				else if (actSys == vActSys[1])	// 斧
				{
					bRejectChange = onCheckChangeActAxe(newAct, curAct);
				}
				else if (actSys == vActSys[2])	// 匕首
				{
					bRejectChange = onCheckChangeActDagger(newAct, curAct);
				}
				else if (actSys == vActSys[3])	// 弓
				{
					bRejectChange = onCheckChangeActBow(newAct, curAct);
				}
				
				if (bRejectChange)
				{
					return false;
				}
			}
			#region 頭頂碰到物件..
//			头顶碰到物件，不能不改变动作
			if (curAct != null && curAct.name == "滑壘/循環" && newAct.name != "滑壘/循環" && isBodyHitCeiling())
			{
				actSys.startAct("滑壘/循環");
				groundSlideTime = 0.5f;
				return false;
			}
			#endregion
			
			
			
			if (newAct.name == "跳躍/起跳")
			{
				if (!noJumpClock.bEnd)
				{
					return false;
				}
			}
			else if (newAct.name == "蓄力/左")
			{
				// Only 蓄力/左 checks SP here, and it needs more than 0.
				if (unitAttr.SP.cur <= 0)
					return false;
			}
			else if (newAct.name == "通知/物品")
			{
				// 通知/物品 is never entered; it is always refused. For quick items that are not
				// instant spells, it restarts prepareUseItemClock. On ground or an object it also
				// arms bPrepareUseItem for beginUseItem.
				if (skillTree.canAirQuickItem() && GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.END)
				{
					ItemSlot slot = itemBag.getCurQuickItem();
					if (slot != null)
					{
						ItemNight item = (ItemNight)slot.baseItem;
						if (item.actName != "" || item.sub != ItemNight.SUB.SPELL)
						{
							if (bOnGroundOrObj)
							{
								bPrepareUseItem = true;
							}

							prepareUseItemClock.restart();
						}
					}
				}
				return false;
			}
			else if (newAct.name == "通知/藥水")
			{
				if (skillTree.canAirQuickItem() && GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.END)
				{
					// The potion notice is also always refused; it only arms bPrepareUsePotion.
					bPrepareUsePotion = true;
				}
				return false;
			}
			else if (newAct.name == "施法/起始")
			{
				return false;
			}
			
			// While the side menu is open, jump and any action whose name contains 蹲下 or 物品 is
			// refused. With the menu closed but the quick item window unfolded, only 蹲下 actions
			// are refused.
			if (GameUI.theOne.sideMenuWnd != null)
			{
				if (GameUI.theOne.sideMenuWnd.state != SideMenuWnd.STATE.END)
				{
					if (newAct.name == "跳躍/起跳")
					{
						return false;
					}
					if (newAct.name.IndexOf("蹲下") >= 0)
					{
						return false;
					}
					if (newAct.name.IndexOf("物品") >= 0)
					{
						return false;
					}
				}
				else
				{
					if (GameUI.theOne.quickItemWnd.mode == QuickItemWnd.MODE.UNFOLD)
					{
						if (newAct.name.IndexOf("蹲下") >= 0)
						{
							return false;
						}
					}
				}
			}
			
			
			// Actions with an overlap (hit area) need a weapon in the current weapon slot, except
			// in action system 4.
			if (newAct.hasAE_Overlap() && actSys != vActSys[4])
			{
				if (equipments.get(EQUIP_POS.WEAPON_1 + curWeaponOffset) != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		
		
		
		
		
		/// <summary>
		/// Casts two 4-unit upward segments from the left and right edges of the body. A ceiling
		/// over either edge counts as a hit; hitPos is discarded.
		/// </summary>
		private bool isBodyHitCeiling()
		{
			Line line1 = new Line(pos, pos);
			line1.p2.y += 4;
			line1.shift(-size.x/2, 0);
			Line line2 = new Line(pos, pos);
			line2.p2.y += 4;
			line2.shift(size.x/2, 0);
			
			Point hitPos = new Point();
			Talribex.Physic.Floor area1 = Game.theOne.curStage.physicMan.checkCeiling(line1, ref hitPos);
			Talribex.Physic.Floor area2 = Game.theOne.curStage.physicMan.checkCeiling(line2, ref hitPos);
			if (area1 != null || area2 != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds timePass while in 滑壘/循環. At MAX_GROND_SLIDE_TIME the slide either loops again under
		/// a ceiling or ends. Restarting at 0.5 instead of 0 makes the next check come 0.5 s
		/// sooner. Outside the slide the timer resets.
		/// </summary>
		void doGoundSllide(StageInfo info)
		{
			if (actSys.curAct.name == "滑壘/循環")
			{
				groundSlideTime += info.timeInfo.timePass;
				if (groundSlideTime >= MAX_GROND_SLIDE_TIME)
				{
					//頭上有障礙物
					if (isBodyHitCeiling())
					{
						actSys.startAct("滑壘/循環");
						groundSlideTime = 0.5f;
					}
					else
					{
						actSys.startAct("滑壘/結束");
						groundSlideTime = 0;
					}
					return;
				}
			}
			else
			{
				groundSlideTime = 0;
			}
		}
		#endregion
		
		#region 使用道具
		/// <summary>
		/// False when the item has no spell entry. MP exactly equal to the cost is enough.
		/// </summary>
		public bool hasEnoughSpellMP(ItemSlot itemSlot)
		{
			ItemSpell itemSpell = itemSpellMan.getSpell(itemSlot.baseItem.ID);
			if (itemSpell != null)
			{
				if (unitAttr.MP.cur < itemSpell.getCostMP())
				{
					return false;
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Casts at once only spells with no actName and enough MP. This also clears
		/// bPrepareUseItem.
		/// </summary>
		bool _beginInstantUseItemSpell(ItemSlot itemSlot)
		{
			if (itemSlot != null)
			{
				ItemNight item = (ItemNight)itemSlot.baseItem;
				
				if (item.actName == "" && item.sub == ItemNight.SUB.SPELL)
				{
					if (hasEnoughSpellMP(itemSlot))
					{
						itemSpellMan.beginItemSpell(itemSlot, this);
						bPrepareUseItem = false;
						return true;
					}
				}
			}
			return false;
		}
		
		public bool isInStrageStage()
		{
			// Linear scan of vStageSpaceID against the current stage ID.
			for (int i = 0 ; i < vStageSpaceID.Length ; i++)
			{
				if (Game.theOne.curStage.baseData.stageID == vStageSpaceID[i])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false on a null slot, an empty non-spell stack, an instant spell cast, or the
		/// pre-save item during a boss fight. Otherwise it returns true even when no action
		/// started. It first tries a grounded use (vUseItemActNameA), then a throw or air cast
		/// (vUseItemActNameB).
		/// </summary>
		public bool beginUseItem(ItemSlot itemSlot)
		{
			if (itemSlot == null)
			{
				bPrepareUsePotion = false;
				return false;
			}
			
			// An empty stack still passes for spells. A base item that is not ItemNight returns
			// false without clearing bPrepareUsePotion.
			if (itemSlot.curStack <= 0)
			{
				ItemNight item = itemSlot.baseItem as ItemNight;
				if (item == null)
				{
					return false;
				}
				if (item.sub != ItemNight.SUB.SPELL)
				{
					bPrepareUsePotion = false;
					return false;
				}
			}
			
			if (_beginInstantUseItemSpell(itemSlot))
			{
				bPrepareUsePotion = false;
				return false;
			}
			
			bool bBeginIssue = false;

			if (itemSlot.baseItem.ID == ITEM_ID_TO_PRE_SAVE_POS)
			{
				if (GameUI.theOne.bossWnd.bSelfShow)
				{
					bPrepareUsePotion = false;
					return false;
				}
			}

			// The unstun potion can start while in 暈眩, whatever vUseItemActNameA holds.
			if (itemSlot.baseItem.ID == ITEM_ID_UNSTUN_POTION)	//如果玩家已經暈眩了，那麼不管什麼情況，都立刻施喝暈眩解除藥
			{
				if (actSys.curAct.name == "暈眩")
				{
					bBeginIssue = true;
				}
				else
				{
					bBeginIssue = actSys.curAct.checkName(vUseItemActNameA);
				}
			}
			else
			{
				bBeginIssue = actSys.curAct.checkName(vUseItemActNameA);
			}

			// The armed flags force the grounded path. bPrepareUseItem does so only outside 施法 and
			// 空中施法. Both flags are cleared here.
			if (bPrepareUseItem)
			{
				bPrepareUseItem = false;
				if (actSys.curAct.name != "施法" && actSys.curAct.name != "空中施法")
				{
					bBeginIssue = true;
				}
			}
			
			if (bPrepareUsePotion)
			{
				bPrepareUsePotion = false;
				bBeginIssue = true;
			}


			
			if (bBeginIssue)
			{
				useItemSlot = itemSlot;

				if (useItemSlot != null)
				{
					ItemNight item = (ItemNight)useItemSlot.baseItem;
					if (!(GameUI.theOne.bossWnd.bSelfShow && item.ID == ITEM_ID_QUICK_SAVE))
					{
						// A grounded spell with no actName is cast directly and does not return.
						// Control falls through to the air phase below.
						if (item.actName == "" && item.sub == ItemNight.SUB.SPELL && bOnGroundOrObj)
						{
							if (hasEnoughSpellMP(useItemSlot))
							{
								itemSpellMan.beginItemSpell(useItemSlot, this);
							}
						}
						else
						{
							if (item.actName != "")
							{
								bool bEnableEx = false;
								ItemExt itemExt = (ItemExt)useItemSlot.itemExt;
								// Items with an actName need their cooldown over. Spells also need
								// a ready spell and MP. BOTH items start anywhere, and GROUND
								// items start only on ground.
								if (itemExt.isCooldownEnd())
								{
									bEnableEx = true;
								}

								if (item.sub == ItemNight.SUB.SPELL)
								{
									if (itemSpellMan.getSpellReady(item.ID) == null)
									{
										bEnableEx = false;

									}
									if (!hasEnoughSpellMP(useItemSlot))
									{
										bEnableEx = false;
									}
								}

								if (bEnableEx)
								{
									if (item.useItem == ItemNight.USE_ITEM.BOTH)
									{
										actSys.startActSP(item.actName, unitAttr);
										return true;
									}
									else if (item.useItem == ItemNight.USE_ITEM.GROUND)
									{
										if (bOnGroundOrObj)
										{
											actSys.startActSP(item.actName, unitAttr);
											return true;
										}
									}
								}
							}
							else
							{
								actSys.startActSP("物品/使用", unitAttr);
								return true;
							}
						}
					}
				}
			}
			
			
			
			// Air phase: spells go to 空中施法, and thrown items to 投擲/飛刀 or 投擲/炸藥 by item ID. Spells
			// also need MP and an ended cooldown.
			bBeginIssue = actSys.curAct.checkName(vUseItemActNameB);
			
			if (itemSlot != null)
			{
				if (((ItemNight)itemSlot.baseItem).sub == ItemNight.SUB.SPELL)
				{
					if (!hasEnoughSpellMP(itemSlot))
					{
						bBeginIssue = false;
					}
					if (!((ItemExt)itemSlot.itemExt).isCooldownEnd())
					{
						bBeginIssue = false;
					}
				}
			}
			
			if (bBeginIssue)
			{
				useItemSlot = itemSlot;

				ItemNight item = (ItemNight)useItemSlot.baseItem;
				if (!(GameUI.theOne.bossWnd.bSelfShow && item.ID == ITEM_ID_QUICK_SAVE))
				{
					if (item.sub == ItemNight.SUB.SPELL)
					{
						if (hasEnoughSpellMP(useItemSlot))
						{
							actSys.startActSP("空中施法", unitAttr);
						}
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_OIL_BOTTLE)
					{
						actSys.startActSP("投擲/炸藥", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_DAGGER)
					{
						actSys.startActSP("投擲/飛刀", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_BOMB)
					{
						actSys.startActSP("投擲/炸藥", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_OIL_FLY_BONE)
					{
						actSys.startActSP("投擲/炸藥", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_POISON_STING)
					{
						actSys.startActSP("投擲/飛刀", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_GROUND_STING)
					{
						actSys.startActSP("投擲/炸藥", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_MULTI_DAGGER)
					{
						actSys.startActSP("投擲/飛刀", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_BLOOD_BOMB)
					{
						actSys.startActSP("投擲/炸藥", unitAttr);
					}
					else if (useItemSlot.baseItem.ID == ITEM_ID_QUICK_SAVE)
					{
						actSys.startActSP("投擲/炸藥", unitAttr);
					}
				}
			}
			
			return true;
		}
		#endregion
		
		#region 進入門
		/// <summary>
		/// Hides the door prompt first, so it only shows on frames that reach it again. TOUCH doors
		/// are entered on contact. Other doors need ground, a talkable action, and UP pressed
		/// without horizontal movement. Returns true only when beginEnterDoor is called.
		/// </summary>
		public bool doEnterDoor(StageInfo info)
		{
			aniGotoStage.show(false);
			
			if (Game.theOne.gameUI.sideMenuWnd.state != SideMenuWnd.STATE.END)
			{
				return false;
			}
			
			if (info.stage.layerCover.isFadeOff() == false)
			{
				return false;
			}
			
			KeyMan keyMan = (KeyMan)info.keyMan;
			if (keyMan == null)
			{
				return false;
			}
			
			// Widens the hero rect by 1 unit on each side so a door at the edge is found.
			Talribex.Geometry.Rect rect1 = rect;
			rect1.left--;
			rect1.right++;
			Door door = (Door)info.stage.getObjInRect(vObjTypeIDDoor, rect1);
			
			if (Game.bDebugJumpStage)
				return false;

			if (door == null)
			{
				return false;
			}
			
			if (door.checkBank(Game.theOne.getBank()) == false)
			{
				return false;
			}

			StageBaseData stageBaseData = Game.theOne.curStageDataMan.getStageBaseData(door.linkStageName) as StageBaseData;
			if (stageBaseData != null)
			{
				// The destination label is set before the no-entry and hidden checks, so it
				// changes even for doors that then refuse.
				tmGotoStage.text = TextTrans.Find(stageBaseData.stageInfo);
			}
			else
			{
				tmGotoStage.text = "???";
			}
			
			if (door.bNoEnter)
			{
				return false;
			}
			
			if (door.displayInfo != null && door.displayInfo.bShow == false)
			{
				return false;
			}
			
			if (door.sub == Door.SUB.TOUCH)
			{
				if (door.doorSound == Door.DOOR_SOUND.ELECTRIC_GENERATOR)
				{
					Game.theOne.vSndDoor[2].play(false);
				}
				else if (door.doorSound == Door.DOOR_SOUND.WALK_STEP)
				{
					Game.theOne.doorSoundWalk.play(false);
				}
				
				Game.theOne.beginEnterDoor(door.linkStageName, door.linkDoorName);
				return true;
			}
			
			
			
			if (bOnGroundOrObj == false)
			{
				return false;
			}
			
			bool bCanTalk = false;
			for (int i = 0 ; i < vCanTalkDoorActName.Length ; i++)
			{
				if (actSys.curAct.name == vCanTalkDoorActName[i])
				{
					bCanTalk = true;
					break;
				}
			}
			
			if (bCanTalk)
			{
				
				Point topPos1 = UIRender.theOne.WorldToScreenPos(door.topPos);
				aniGotoStage.setPos(topPos1);
				
				if (keyMan.isPress(KeyMan.CMD.UP) && keyMan.isDown(KeyMan.CMD.MOVE_X) == false)
				{
					if (door.linkStageName.IndexOf("?") >= 0)
					{
						// A '?' in the linked stage name marks a locked door. The integer
						// Random.Range excludes its maximum, so every index into vStrDoorLock is
						// valid.
						int id = Random.Range(0, vStrDoorLock.Length);
						Game.theOne.gameUI.openDialogSelect(vStrDoorLock[id]);
						Game.theOne.gameUI.showDefaultWnd(true);
						return false;
					}
					else
					{
						aniGotoStage.show(false);
						if (door.doorSound == Door.DOOR_SOUND.ELECTRIC_GENERATOR)
						{
							// Picks sound 0 or 1; touch doors use sound 2.
							Game.theOne.vSndDoor[Random.Range(0, 2)].play(false);
						}
						else if (door.doorSound == Door.DOOR_SOUND.WALK_STEP)
						{
							Game.theOne.doorSoundWalk.play(false);
						}
						Game.theOne.beginEnterDoor(door.linkStageName, door.linkDoorName);
						instructionUI.hide();
						return true;
					}
				}
				else
				{
					aniGotoStage.show(true);
					// Finds the prompt's GameKeyMap children once, then remaps them on each frame
					// the prompt shows.
					if (vgkmGoto == null)
					{
						vgkmGoto = aniGotoStage.getUnityGO().GetComponentsInChildren<GameKeyMap>();
					}
					
					for (int i = 0 ; i < vgkmGoto.Length ; i++)
					{
						vgkmGoto[i].remapAuto();
					}
				}
			}

			return false;
		}
		#endregion
		
		#region 道具效果
		void decItemCountForce(ItemSlot slot)
		{
			slot.curStack--;
		}
		
		void decItemCount(ItemSlot slot)
		{
			// Misc skill 11, given the truncated attack power limit, can spare the item.
			// decItemCountForce always uses one.
			int limit = (int)getTotalItemATKPowerLimit(true);
			if (skillTree.getMiscSkill11(limit) == false)
			{
				slot.curStack--;
			}
		}
		
		

		// 取得整體藥水回復量 < 1 降低回血速度, > 1 提升回血速度
		public float getTotalPotionHealRate(int weaponOffset, Equipments equipments)
		{
			// Sum of the misc skill 14 base and the POTION_HEAL_RATE values divided by 100 from
			// the weapon and equipment positions 3 to 11. The sum is clamped to 0 and multiplied
			// by fTmp2. For example, a base of 0.3 and two items at 10 give 0.5. A curse-enchanted
			// weapon adds its undivided rate to fTmp2.
			float baseRate = skillTree.getMiscSkill14Rate();
			float fTmp1 = 0;

			float fTmp2 = 1;
			ItemSlot slot = getWeapon(weaponOffset, equipments);
			if (slot != null)
			{
				if ((ItemNight)slot.baseItem != null)
				{
					fTmp1 += slot.getLevelAttribRate(AttrEffect.SUB.POTION_HEAL_RATE) / 100.0f;
				}
				
				if (slot.getEnchantElement() == ItemNight.ELEMENT.CURSE)
				{
					fTmp2 += slot.getLevelAttribRate(AttrEffect.SUB.POTION_HEAL_RATE);
				}
			}
			
			for (int i = 3 ; i < 12 ; i++)
			{
				slot = equipments.get((EQUIP_POS)i, true);
				if (slot != null)
				{
					fTmp1 += slot.getLevelAttribRate(AttrEffect.SUB.POTION_HEAL_RATE) / 100.0f;
				}
			}
			baseRate += fTmp1;
			if (baseRate < 0)
			{
				baseRate = 0;
			}
			return baseRate * fTmp2;
		}
		
		float getTotalPotionHealRate()
		{
			return getTotalPotionHealRate(curWeaponOffset, equipments);
		}

		public void addHealEffect()
		{
			// Fades the previous effect before replacing it, so only one stays in healEffect.
			if (healEffect != null)
			{
				healEffect.beginFade();
			}
			healEffect = EffectMan.AddEffectInternal("Effect/Hero/Heal", 3, 3, pos, -2, EffectInfo.FLIP.NULL);
		}
		
		/// <summary>
		/// Runs when the use action notifies and applies useItemSlot. bFullItem skips consumption.
		/// Level-up items use the forced decrement, and the others may be spared by misc skill 11.
		/// Vinegar, juice and unstun set healEffect without fading the old one.
		/// </summary>
		void doNotifyUseItem(AE_Notify notify, StageInfo info)
		{
			if (useItemSlot == null)
				return;
			if (useItemSlot.baseItem == null)
				return;
			if (useItemSlot.curStack <= 0)
				return;
			
			if (useItemSlot.baseItem.ID == ITEM_LEVEL_UP)
			{
				if (bFullItem == false)
				{
					decItemCountForce(useItemSlot);
				}
				addLevel();
				GameUI.theOne.quickItemWnd.updateBoth();
			}
			else if (useItemSlot.baseItem.ID == ITEM_ID_HEAL_POTION)
			{
				if (bFullItem == false)
				{
					decItemCount(useItemSlot);
				}
				addHealEffect();
				Game.theOne.gameUI.statusWnd.usePotion();
				itemBag.bUpdateUI = true;
				float rate = getTotalPotionHealRate();
				unitAttr.HP.addRate(rate);
			}
			
			//解毒
			else if (useItemSlot.baseItem.ID == ITEM_ID_VINEGAR)
			{
				if (bFullItem == false)
				{
					decItemCount(useItemSlot);
				}
				healEffect = EffectMan.AddEffectInternal("Effect/Hero/CurePoison", 3, 3, pos, -2, EffectInfo.FLIP.NULL);
				buffEffectman.addVinegar(this);
				itemBag.bUpdateUI = true;
			}
			//蘋果汁
			else if (useItemSlot.baseItem.ID == ITEM_ID_APPLE_JUICE)
			{
				if (bFullItem == false)
				{
					decItemCount(useItemSlot);
				}
				healEffect = EffectMan.AddEffectInternal("Effect/Hero/AppleJuice", 3, 3, pos, -2, EffectInfo.FLIP.NULL);
				buffEffectman.addAppleJuice(this);
				itemBag.bUpdateUI = true;
			}
			
			//暈眩解除藥
			else if (useItemSlot.baseItem.ID == ITEM_ID_UNSTUN_POTION)
			{
				if (bFullItem == false)
				{
					decItemCount(useItemSlot);
				}
				healEffect = EffectMan.AddEffectInternal("Effect/Hero/268A_vfx_use", 3, 3, pos, -2, EffectInfo.FLIP.NULL);
				buffEffectman.addUnstunPotion(this);
				itemBag.bUpdateUI = true;
			}
			
			//快速存檔
			else if (useItemSlot.baseItem.ID == ITEM_ID_QUICK_SAVE)
			{
				if (!GameUI.theOne.bossWnd.bSelfShow)
				{
                    // Quick save decrements even when bFullItem is set, and only outside the boss
                    // window.
                    EffectMan.AddEffectInternal("Character/Hero/role_vfx/Item_vfx/390A_vfx_use", 3f, 3f, this.pos, -2f, EffectInfo.FLIP.NULL);
                    decItemCount(useItemSlot);
                    Game.theOne.writeAutoSlotGame(false);
                    GameUI.theOne.quickItemWnd._update();
				}
			}
		}
		#endregion
		
	}
}
