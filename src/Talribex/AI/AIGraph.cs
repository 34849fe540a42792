/*
 * Builds a monster's AI from a tab-separated text table loaded from Resources under AI/ plus the
 * SID. Work lines create AIWork objects by reflection, box lines attach action boxes to the latest
 * ground chase, and an init line names the starting AI. The constructor tries the table once and
 * stores in _bReadFile whether it produced any work, so the AI can otherwise be built in code.
 * useAIGrounrChase2 reorders several same-named ground chases so the chosen one is found first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Night;

namespace Talribex.AI
{
	// AIGraph 的另一半: 依 SID 讀 AI 表 (Resources/AI/<sid>), 沒有表時由各怪物的 AI 自己建立
	public abstract partial class AIGraph
	{
		public const string GROUND_CHASE2_NAME = "地面追擊";

		public static int[] vTargetOfMonster = { SID.HERO, SID.FAKE_HERO };

		private int sid;
		protected bool _bReadFile;
		private List<AIWork> vGroundChase2;

		protected AIGraph(int _sid)
		{
			sid = _sid;
			_bReadFile = reloadFromTable();
		}

		// 不改追擊距離
		public void setTargetInfo(int[] _vTargetType, TARGET tg)
		{
			setTargetInfo(_vTargetType, tg, targetDist);
		}

		static string fnGetTableName(int sid)
		{
			return "AI/" + sid;
		}

		// 表的每一行以 tab 分隔:
		//   work	型別名	建構參數...   (string[] 參數以 ; 分隔, null 寫作 -)
		//   box	idName	boxName	aiName	動作;動作	initMin	initMax	coolDown	SERIAL|RANDOM	nextGroupID
		//   init	aiName
		public virtual bool reloadFromTable()
		{
			TextAsset asset = Resources.Load<TextAsset>(fnGetTableName(sid));
			if (asset == null)
			{
				return false;
			}

			clearAI();
			vGroundChase2 = null;
			string[] vLine = asset.text.Split('\n');
			for (int i = 0; i < vLine.Length; i++)
			{
				// Trimming \r lets tables saved with CRLF line ends parse. Blank lines and lines
				// starting with # are skipped, and lines with an unknown first field are ignored.
				string line = vLine[i].TrimEnd('\r');
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}

				string[] vField = line.Split('\t');
				if (vField[0] == "work")
				{
					addAIWork(createAIWork(vField));
				}
				else if (vField[0] == "box")
				{
					addTableBox(vField);
				}
				else if (vField[0] == "init")
				{
					initAIName = vField[1];
				}
			}
			return vAIWork.Count > 0;
		}

		private static AIWork createAIWork(string[] vField)
		{
			// The type name is tried in the Night namespace first, then in Talribex.AI; an
			// abstract or non-AIWork type makes the whole load throw.
			Type type = Type.GetType("Night." + vField[1]);
			if (type == null || type.IsAbstract)
			{
				type = Type.GetType("Talribex.AI." + vField[1]);
			}
			if (type == null || type.IsAbstract || !typeof(AIWork).IsAssignableFrom(type))
			{
				throw new ArgumentException("AI table: no AI work " + vField[1]);
			}

			int argCount = vField.Length - 2;
			// Invokes the first constructor whose parameter count equals the number of fields
			// after the first two and whose arguments all parse.
			foreach (ConstructorInfo ci in type.GetConstructors())
			{
				ParameterInfo[] vParam = ci.GetParameters();
				if (vParam.Length != argCount)
				{
					continue;
				}

				object[] vArg = new object[argCount];
				bool bMatch = true;
				for (int i = 0; i < argCount && bMatch; i++)
				{
					bMatch = tryParseArg(vField[i + 2], vParam[i].ParameterType, out vArg[i]);
				}
				if (bMatch)
				{
					return (AIWork)ci.Invoke(vArg);
				}
			}
			throw new ArgumentException("AI table: no constructor of " + vField[1] + " takes " + argCount + " arguments");
		}

		private static bool tryParseArg(string text, Type type, out object value)
		{
			value = null;
			// "-" stands for null and is accepted only for reference-type parameters. Numbers use
			// the invariant culture, so 1.5 parses regardless of locale.
			if (text == "-")
			{
				return !type.IsValueType;
			}
			if (type == typeof(string))
			{
				value = text;
				return true;
			}
			if (type == typeof(string[]))
			{
				value = text.Split(';');
				return true;
			}
			if (type == typeof(bool))
			{
				bool b;
				bool bOK = bool.TryParse(text, out b);
				value = b;
				return bOK;
			}
			if (type == typeof(int))
			{
				int n;
				bool bOK = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
				value = n;
				return bOK;
			}
			if (type == typeof(float))
			{
				float f;
				bool bOK = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
				value = f;
				return bOK;
			}
			return false;
		}

		private void addTableBox(string[] vField)
		{
			AIGroundChase2 chase = null;
			// Boxes attach to the most recently added ground chase2, found by searching back from
			// the end of the list, so a box line must come after its chase's work line.
			for (int i = vAIWork.Count - 1; i >= 0 && chase == null; i--)
			{
				chase = vAIWork[i] as AIGroundChase2;
			}
			if (chase == null)
			{
				throw new ArgumentException("AI table: box " + vField[1] + " before any " + GROUND_CHASE2_NAME);
			}

			BOX_INFO bi = new BOX_INFO();
			bi.idName = vField[1];
			bi.aiBoxName = vField[2];
			bi.aiName = vField[3] == "-" ? null : vField[3];
			bi.vActName = vField[4].Split(';');
			bi.initTimeMin = float.Parse(vField[5], CultureInfo.InvariantCulture);
			bi.initTimeMax = float.Parse(vField[6], CultureInfo.InvariantCulture);
			bi.coolDown = float.Parse(vField[7], CultureInfo.InvariantCulture);
			bi.type = (BOX_INFO.TYPE)Enum.Parse(typeof(BOX_INFO.TYPE), vField[8]);
			// The tenth column is optional and defaults to -1. The float columns use float.Parse,
			// so a malformed value throws.
			bi.nextGroupID = vField.Length > 9 ? int.Parse(vField[9], CultureInfo.InvariantCulture) : -1;
			chase.addBoxActionID(bi, bi.idName, bi.aiBoxName, bi.aiName, bi.vActName, bi.initTimeMin, bi.initTimeMax, bi.coolDown);
		}

		// 同名的地面追擊可有好幾個: 把第 offset 個 (依加入的順序) 排到最前面, 之後 start("地面追擊") 就用它
		public Night.AIGroundChase2 useAIGrounrChase2(int offset)
		{
			// The cached list is rebuilt only when the count of same-named works changes or one of
			// them is gone. Until then, offsets keep following the order of the last rebuild, even
			// after the moves below.
			if (vGroundChase2 == null || vGroundChase2.Count != countAIWork(GROUND_CHASE2_NAME) || !vGroundChase2.TrueForAll(vAIWork.Contains))
			{
				vGroundChase2 = vAIWork.FindAll(aw => aw.name == GROUND_CHASE2_NAME);
			}
			if (offset < 0 || offset >= vGroundChase2.Count)
			{
				return null;
			}

			AIWork use = vGroundChase2[offset];
			int at = vAIWork.IndexOf(use);
			vAIWork.RemoveAt(at);
			int first = vAIWork.FindIndex(aw => aw.name == GROUND_CHASE2_NAME);
			// Example with works A, G0, B, G1 and offset 1: G1 leaves index 3, the first G is at
			// 1, so G1 goes there, giving A, G1, G0, B. With offset 0, G0 goes back to its own
			// index.
			vAIWork.Insert(first >= 0 && first < at ? first : at, use);
			return use as Night.AIGroundChase2;
		}

		private int countAIWork(string name)
		{
			int count = 0;
			for (int i = 0; i < vAIWork.Count; i++)
			{
				if (vAIWork[i].name == name)
				{
					count++;
				}
			}
			return count;
		}
	}
}
