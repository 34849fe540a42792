/*
 * Keeps a static table of per-unit attribute templates, indexed like ActionSys's unit name lists.
 * Init loads one resource per name and then the shared conversion rules. Remap copies a matching
 * template onto a live UnitAttrib. makeGUI and write form the editor path that saves the table
 * back to resources. Init must run before the other methods, because each of them reads the static
 * arrays it fills. An entry whose resource cannot be opened stays default-constructed.
 */
using System;
using UnityEngine;
using Talribex;
using Talribex.Editor;
using Night;
using BinReader = Talribex.IO.BinReader;
using BinWriter = Talribex.IO.BinWriter;
using ActionSys = Night.ActionSys;
using Stage = Talribex.SideScroller.Stage;

namespace Talribex.UnitAttrib {
public class UnitAttrTable {
	private static string RESOURCE_PATH = "CharacterExt/unit_attr/";
	private static string NAME_EXT = "_attr";
	
	/// <summary>
	/// Static, so the editor keeps the selected page between GUI calls.
	/// </summary>
	private static int curPage = 0;
	
	private static string[] vUnitNameA;
	private static string[] vUnitNameB;
	private static UnitAttrib[] vUnitAttr;
	
	/// <summary>
	/// For a name Foo in vUnitNameB this gives "CharacterExt/unit_attr/Foo_attr".
	/// </summary>
	private static string getPathNameOffset(int i)
	{
		return RESOURCE_PATH + vUnitNameB[i] + NAME_EXT;
	}

	/// <summary>
	/// The name match is a case-insensitive linear search that stops at the first hit. When no name
	/// matches, unitAttr is left untouched. Heroes get recomputed HP/MP/SP maxima, skipped when
	/// bForMonsterDifficult is true. Monsters get difficulty-scaled HP and hurt gate plus copied
	/// rewards and stats. Both kinds then get the shared resist and defence fields.
	/// </summary>
	public static void Remap(UnitAttrib unitAttr, string name, bool bForMonsterDifficult)
	{
		for (int i = 0; i < vUnitAttr.Length; i++)
		{
			if (vUnitNameB[i].ToLower() == name.ToLower())
			{
				if (unitAttr.bHero)
				{
					if (bForMonsterDifficult == false)
					{
						// The template's max plus points times the shared rate: template HP 100,
						// CON 5 and CON_2_HP 10 give 150.
						int maxHP = vUnitAttr[i].HP.max + unitAttr.CON.point * UnitAttrib.CON_2_HP;
						unitAttr.HP.setMax(maxHP, true);
						unitAttr.HP.fix();

						int maxMP = vUnitAttr[i].MP.max + unitAttr.INT.point * UnitAttrib.INT_2_MP;
						unitAttr.MP.setMax(maxMP, true);
						unitAttr.MP.fix();
						
						// SP does not use the template. It is a flat 200 plus the skill tree's
						// extra.
						int maxSP = 200 + Night.SkillTree.theOne.getAxeSkill0ExtSP();
						unitAttr.SP.setMax(maxSP, true);
						unitAttr.SP.fix();
					}
				}
				else {
					//怪物
					float hpRate = 0, defHurtGateRate = 0;
					
					// Difficulty picks the HP and hurt-gate multipliers from FormulaTable. Any
					// other difficulty uses 1 for both.
					if (Game.theOne.difficult == Game.DIFFICULT.EASY)
					{
						hpRate = FormulaTable.theOne.monsterHPRate_Easy;
						defHurtGateRate = FormulaTable.theOne.monsterDEFHurtGateRate_Easy;
					}
					else if (Game.theOne.difficult == Game.DIFFICULT.HARD)
					{
						hpRate = FormulaTable.theOne.monsterHPRate_Hard;
						defHurtGateRate = FormulaTable.theOne.monsterDEFHurtGateRate_Hard;
					}
					else
					{
						hpRate = 1.0f;
						defHurtGateRate = 1.0f;
					}
					
					
					// The current HP rate is taken before max changes and reapplied after, so a
					// damaged monster keeps its proportion.
					float rateRem = unitAttr.HP.rate;				
				
					float rpgH = Hero.GetGameRoundHP(vUnitAttr[i].HP.max);
					// The template's max HP goes through Hero.GetGameRoundHP, then is scaled by
					// hpRate and truncated.
					unitAttr.HP.max = (int) (rpgH * hpRate);
					unitAttr.HP.setRate(rateRem);
					unitAttr.HP.fix();


					unitAttr.EXP = vUnitAttr[i].EXP;
					unitAttr.STR.initial = vUnitAttr[i].STR.initial;
					unitAttr.STR.point = vUnitAttr[i].STR.point;
					unitAttr.money = vUnitAttr[i].money;
					
					// The loop runs over the template's length. Both arrays start at 7 entries
					// from their field initializer.
					for (int j = 0; j < vUnitAttr[i].vElementResist.Length; j++)
					{
						unitAttr.vElementResist[j] = vUnitAttr[i].vElementResist[j];
					}

					// For example, a template gate of 100 with rate 1.5 gives 150.
					unitAttr.maxDefHurtGate = (int)(vUnitAttr[i].maxDefHurtGate * defHurtGateRate);
				}

				// All five element defence rates come from the template's FAITH points times the
				// shared FAITH_2_RESIST, for heroes and monsters alike. FAITH 3 with a rate of 5
				// gives 15 each.
				unitAttr.fireDefRate = vUnitAttr[i].FAITH.point * UnitAttrib.FAITH_2_RESIST;
				unitAttr.iceDefRate = vUnitAttr[i].FAITH.point * UnitAttrib.FAITH_2_RESIST;
				unitAttr.thunderDefRate = vUnitAttr[i].FAITH.point * UnitAttrib.FAITH_2_RESIST;
				unitAttr.poisonDefRate = vUnitAttr[i].FAITH.point * UnitAttrib.FAITH_2_RESIST;
				unitAttr.bleedDefRate = vUnitAttr[i].FAITH.point * UnitAttrib.FAITH_2_RESIST;


				unitAttr.bodyType = vUnitAttr[i].bodyType;
				unitAttr.smashDefRate = vUnitAttr[i].smashDefRate;
				unitAttr.slashDefRate = vUnitAttr[i].slashDefRate;
				unitAttr.pierceDefRate = vUnitAttr[i].pierceDefRate;

				unitAttr.hurtGateType = vUnitAttr[i].hurtGateType;
				
				
				unitAttr.baseATKHurtGate = vUnitAttr[i].baseATKHurtGate;
				
				unitAttr.bit = vUnitAttr[i].bit;

				unitAttr.bUnDead = vUnitAttr[i].bUnDead;

				
				break;
			}
		}
	}
	
	/// <summary>
	/// The name arrays must be taken first, because both the table size and every resource path
	/// come from vUnitNameB.
	/// </summary>
	public static void Init()
	{
		vUnitNameA = ActionSys.vUnitNameA;
		vUnitNameB = ActionSys.vUnitNameB;
		vUnitAttr = new UnitAttrib[vUnitNameB.Length];

		for (int i = 0; i < vUnitAttr.Length; i++)
		{
			vUnitAttr[i] = new UnitAttrib();
			BinReader reader = IO.File.OpenReadResource(getPathNameOffset(i));
			if (reader != null) {
				vUnitAttr[i].read(reader);
				reader.release();
			}
		}

		// 換算的規則 (爆擊率, 爆擊傷害%, FAITH 轉抗性): UnitAttrib.readRule
		BinReader ruleReader = IO.File.OpenReadResource(RESOURCE_PATH + "rule");
		if (ruleReader != null) {
			UnitAttrib.readRule(ruleReader);
			ruleReader.release();
		}
	}
	
	/// <summary>
	/// Saves every entry back to its own resource path. An entry whose writer cannot be opened is
	/// skipped.
	/// </summary>
	public static void write()
	{
		for (int i = 0; i < vUnitAttr.Length; i++)
		{
			BinWriter writer = IO.File.OpenWriteResource(getPathNameOffset(i));
			if (writer != null) {
				vUnitAttr[i].write(writer);
				writer.release();
			}
		}
	}
	
	
	/// <summary>
	/// Save first rebuilds the stage's table and the hero's maxima and writes the game base data.
	/// Only then does it write this table and refresh the project.
	/// </summary>
	public static void makeGUI()
	{
		ED_GUI.BeginHorizontal();
		if (ED_GUI.Button("Save", 80)) {
			Stage st = (Stage)Game.theOne.curStage;
			
			st.updateAttribTable(false);
			((Hero)st.getMainObj()).buildMaxHP_SP_MP();
			Game.theOne.writeGameBaseData();
			
			write();
			IO.File.RefreshUnityProject();
		}
		ED_GUI.LabelField("     HP          ATK    經驗值   金錢   韌性                 (抗)火,冰,雷,毒,血,咀咒               (抗)定身,迷惑,暈眩  不死(銀箭加成)", 700);
		ED_GUI.EndHorizontal();
		
		string[] pageLocation={ "1","2","3","4","5",
		};
		curPage = ED_GUI.Popup(curPage, pageLocation, 100);
		// Pages hold 40 rows and start at index 3, so indices 0 to 2 are never listed. Page 0
		// shows 3 to 42, and page 4 shows 163 to 202, cut off at the last entry.
		int beg = 3 + (curPage * 40);
		int end = beg + 40 - 1;
		if (end >= vUnitAttr.Length)
			end = vUnitAttr.Length - 1;


		for (int i = beg; i <= end; i++) {
			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField(vUnitNameA[i], 150);
			
			vUnitAttr[i].makeMonsterGUI();
			ED_GUI.EndHorizontal();
		}
	}
}
}
