/*
 * Runs a two-entry category selector for the enchant screen. `work` is called each frame with the
 * key state and elapsed time. On the two switch commands it moves the selection left or right and
 * restarts that side's clock, so the arrow light on that side stays lit for 0.2 seconds. `update`
 * shows the selected icon in white with its light on, greys out the rest and writes the translated
 * category name. `bChangeCategory` is set on every move and never cleared in this class, so the
 * caller must reset it after reacting.
 */
using Talribex.Input;
using Talribex.Item;
using Talribex.Sound;
using Talribex.Text;
using Talribex.Time;
using TMPro;
using UnityEngine;

namespace Night {
public class EnchantCategoryUI {
	public enum CATEGORY {
		WEAPON,
		Others,
		COUNT,
	}
	/// <summary>
	/// Indexed by (int)category, so the entries must follow the CATEGORY order, one per value below
	/// COUNT. Each entry goes through TextTrans before it is shown.
	/// </summary>
	string[]	vName = {
		"武器",
		"防具"
	};
	/// <summary>
	/// A clock runs only while its arrow light should be lit, so `work` turns the light off once
	/// the clock ends.
	/// </summary>
	Clock		clockL = new Clock(0.2f);
	Clock		clockR = new Clock(0.2f);
	public CATEGORY	category;
	public bool		bChangeCategory;
	TextMeshPro		tmName;
	GameObject		goArrowL;
	GameObject		goArrowR;
	GameObject		goArrorLightL;
	GameObject		goArrorLightR;
	GameObject		[]	vGOIcon;
	GameObject		[]vGOLight;
	GameObject		goGroup;
	public EnchantCategoryUI(GameObject _goGroup) {
		goGroup = _goGroup;
		vGOIcon = new GameObject[(int)CATEGORY.COUNT];
		vGOLight = new GameObject[(int)CATEGORY.COUNT];
		tmName = UnityUtility.findChildR(goGroup, "ITEM_SUB_NAME").GetComponent<TextMeshPro>();
		// Icons are filled by fixed index, so slot 0 must be the WEAPON icon and slot 1 the Others
		// icon to match the CATEGORY values.
		vGOIcon[0] = UnityUtility.findChildR(goGroup, "Weapon");
		vGOIcon[1] = UnityUtility.findChildR(goGroup, "Others");
		for (int i = (int)CATEGORY.WEAPON; i < vGOIcon.Length; ++i) {
			vGOLight[i] = UnityUtility.findChildR(vGOIcon[i], "Light");
		}

		goArrowR = UnityUtility.findChildR(goGroup, "Arrow_Right");
		goArrowL = UnityUtility.findChildR(goGroup, "Arrow_Left");
		goArrorLightR = UnityUtility.findChildR(goArrowR, "Arrow_Light");
		goArrorLightL = UnityUtility.findChildR(goArrowL, "Arrow_Light");
		// Ending both clocks keeps both arrow lights off at start, and `update` then shows the
		// default WEAPON category.
		clockL.setEnd();
		clockR.setEnd();
		update();

	}
	void update() {
		for (int i = 0; i < vGOIcon.Length; ++i) {
			SpriteRenderer sr = vGOIcon[i].GetComponent<SpriteRenderer>();
			if (i == (int)category) {
				sr.color = Color.white;
				vGOLight[i].SetActive(true);
			} else {
				sr.color = new Color32(143, 143, 143, 255);
				vGOLight[i].SetActive(false);
			}
		}

		string		str;
		str = TextTrans.Find(vName[(int)category]);
		tmName.text = str;
	}
	public void work(KeyMan keyMan, float timePass) {
		update();

		clockL.work(timePass);
		goArrorLightL.SetActive(!clockL.bEnd);
		clockR.work(timePass);
		goArrorLightR.SetActive(!clockR.bEnd);

		if (keyMan.isBufferPress(KeyMan.CMD.SWITCH_WEAPON)) {
			// At WEAPON (0) a left press is ignored, with no sound and no change flag.
			if (category > 0) {
				GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
				clockL.restart();
				category--;
				bChangeCategory = true;
				update();
			}
		} else if (keyMan.isBufferPress(KeyMan.CMD.SWITCH_ITEM)) {
			// With COUNT = 2 the index can only go from 0 to 1, so a right press on Others does
			// nothing.
			if (category < CATEGORY.COUNT - 1) {
				GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
				clockR.restart();
				category++;
				bChangeCategory = true;
				update();
			}
		}

	}

}
}
