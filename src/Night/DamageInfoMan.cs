/*
 * Floating damage popups. DamageInfo wraps one instance of a UI prefab that shows either up to
 * four digit sprites or translated text. It drifts upward for half a second on its clock and then
 * hides itself. DamageInfoMan pools these: addInfo reuses a free popup or builds a new one, and
 * work advances the active ones and moves finished ones to the free list. DamageInfo.INIT must run
 * before the first popup is built, since the constructor instantiates the loaded prefab and
 * setInfo indexes the digit sprite table.
 */
using Talribex.Geometry;
using Talribex.Text;
using Talribex.Time;
using TMPro;
using UnityEngine;

namespace Night
{
	public class DamageInfo
	{
		public bool bEnd => clock.bEnd;

		public static void INIT()
		{
			initNumberSprite();
			prefab = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_FULL, "UI/UI_FULL/UI_HP_DAMAGE");
		}

		private static void initNumberSprite()
		{
			// The table is filled once; later calls keep the existing sprites.
			if (vSpriteNumber == null)
			{
				vSpriteNumber = new Sprite[10];
				// The template instance is only read for its NUMBER_0 to NUMBER_9 children and is
				// destroyed once their sprite references are copied.
				GameObject gameObject = Object.Instantiate(AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_FULL, "UI/UI_FULL/NUMBER_TEMPLATE")) as GameObject;
				for (int i = 0; i < 10; i++)
				{
					GameObject gameObject2 = gameObject.findChildR("NUMBER_" + i);
					SpriteRenderer component = gameObject2.GetComponent<SpriteRenderer>();
					vSpriteNumber[i] = component.sprite;
				}
				Object.Destroy(gameObject);
			}
		}

		public DamageInfo()
		{
			goDamage = (GameObject)Object.Instantiate(prefab);
			// Every popup is parented under one shared static root object.
			goDamage.transform.parent = goDamageInfo.transform;
			goImage = goDamage.findChildR("Image");
			srA = goImage.findChildR("Number_A").GetComponent<SpriteRenderer>();
			srB = goImage.findChildR("Number_B").GetComponent<SpriteRenderer>();
			srC = goImage.findChildR("Number_C").GetComponent<SpriteRenderer>();
			srD = goImage.findChildR("Number_D").GetComponent<SpriteRenderer>();
			goText = goDamage.findChildR("Text");
			txtMeshA = goText.GetComponent<TextMeshPro>();
			// Either text component may be absent, which is why the text overload of setInfo
			// null-checks each one.
			txtMeshB = goText.GetComponent<TextMesh>();
		}

		public void setInfo(Point pos, bool bFaceRight, int dmg)
		{
			goDamage.name = "Damage : " + dmg;
			goDamage.SetActive(value: true);
			clock.restart();
			goImage.SetActive(value: true);
			// The digits use slots A to D for four digits, B to D for three, B and C for two, and
			// C alone for one; for example, 47 shows 4 in B and 7 in C. Values of 10000 or more
			// show only their last four digits, so 12345 shows 2345.
			if (dmg >= 1000)
			{
				srA.sprite = vSpriteNumber[dmg / 1000 % 10];
				srB.sprite = vSpriteNumber[dmg / 100 % 10];
				srC.sprite = vSpriteNumber[dmg / 10 % 10];
				srD.sprite = vSpriteNumber[dmg % 10];
				srA.enabled = true;
				srB.enabled = true;
				srC.enabled = true;
				srD.enabled = true;
			}
			else if (dmg >= 100)
			{
				srB.sprite = vSpriteNumber[dmg / 100 % 10];
				srC.sprite = vSpriteNumber[dmg / 10 % 10];
				srD.sprite = vSpriteNumber[dmg % 10];
				srA.enabled = false;
				srB.enabled = true;
				srC.enabled = true;
				srD.enabled = true;
			}
			else if (dmg >= 10)
			{
				srB.sprite = vSpriteNumber[dmg / 10 % 10];
				srC.sprite = vSpriteNumber[dmg % 10];
				srA.enabled = false;
				srB.enabled = true;
				srC.enabled = true;
				srD.enabled = false;
			}
			else
			{
				srC.sprite = vSpriteNumber[dmg % 10];
				srA.enabled = false;
				srB.enabled = false;
				srC.enabled = true;
				srD.enabled = false;
			}
			damagePos = pos;
			// Only y is set, and x keeps whatever value it already had. work scales the vertical
			// speed by 0.3, giving a rise of 3 units per second.
			damageSpeed.y = 10f;
			goText.SetActive(value: false);
			goDamage.transform.position = new Vector3(pos.x, pos.y, -10f);
		}

		public void setInfo(Point pos, bool bFaceRight, string text)
		{
			goDamage.name = "Damage : " + text;
			goDamage.SetActive(value: true);
			clock.restart();
			goImage.SetActive(value: false);
			goText.SetActive(value: true);
			if (txtMeshA != null)
			{
				txtMeshA.text = TextTrans.Find(text);
			}
			if (txtMeshB != null)
			{
				txtMeshB.text = TextTrans.Find(text);
			}
			damagePos = pos;
			damageSpeed.y = 10f;
			goDamage.transform.position = new Vector3(pos.x, pos.y, -10f);
		}

		public void work(float timePass)
		{
			clock.work(timePass);
			// The clock runs 0.5 in timePass units, after which the popup hides but stays
			// allocated for reuse.
			if (!clock.bEnd)
			{
				damagePos.shift(damageSpeed.x * timePass, damageSpeed.y * timePass * 0.3f);
				goDamage.transform.position = new Vector3(damagePos.x, damagePos.y, -20f);
			}
			else
			{
				goDamage.SetActive(value: false);
			}
		}

		public void release()
		{
			Object.Destroy(goDamage);
			// After release this instance cannot be shown again, because goDamage is null.
			goDamage = null;
		}

		private static GameObject goDamageInfo = new GameObject("Damage Info");

		private static Object prefab;

		private GameObject goText;

		private TextMeshPro txtMeshA;

		private TextMesh txtMeshB;

		private GameObject goDamage;

		private Point damagePos;

		private Point damageSpeed;

		private GameObject goImage;

		private SpriteRenderer srA;

		private SpriteRenderer srB;

		private SpriteRenderer srC;

		private SpriteRenderer srD;

		private static Sprite[] vSpriteNumber = null;

		private Clock clock = new Clock(0.5f);
	}
	public class DamageInfoMan
	{
		public void addInfo(Point pos, bool bFaceRight, int dmg)
		{
			DamageInfo damageInfo;
			// Takes the oldest freed popup first.
			if (vFreeDamageInfo.Count > 0)
			{
				damageInfo = vFreeDamageInfo[0];
				vFreeDamageInfo.RemoveAt(0);
			}
			else
			{
				damageInfo = new DamageInfo();
			}
			damageInfo.setInfo(pos, bFaceRight, dmg);
			vDamageInfo.Add(damageInfo);
		}

		public void addInfo(Point pos, bool bFaceRight, string text)
		{
			DamageInfo damageInfo;
			if (vFreeDamageInfo.Count > 0)
			{
				damageInfo = vFreeDamageInfo[0];
				vFreeDamageInfo.RemoveAt(0);
			}
			else
			{
				damageInfo = new DamageInfo();
			}
			damageInfo.setInfo(pos, bFaceRight, text);
			vDamageInfo.Add(damageInfo);
		}

		public void work(float timePass)
		{
			for (int i = 0; i < vDamageInfo.Count; i++)
			{
				DamageInfo damageInfo = vDamageInfo[i];
				damageInfo.work(timePass);
				if (damageInfo.bEnd)
				{
					vDamageInfo.RemoveAt(i);
					vFreeDamageInfo.Add(damageInfo);
					// Steps back so the element that shifted into slot i is not skipped.
					i--;
				}
			}
		}

		private System.Collections.Generic.List<DamageInfo> vDamageInfo = new System.Collections.Generic.List<DamageInfo>();

		private System.Collections.Generic.List<DamageInfo> vFreeDamageInfo = new System.Collections.Generic.List<DamageInfo>();
	}
}
