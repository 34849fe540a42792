/*
 * Lets the player choose between two enchant variants of one gem. `open` gives both gem slots the
 * gem's base ID, and slot i gets enchant A + i. `newItemSlot` is a fresh item of the original
 * item's base ID and is used as the preview. `work` swaps the two slots on menu up or down.
 * `update` then reapplies to the preview, shows its name and attributes, and lists each slot's
 * prefix name. The public `applyEnchant` writes the slot-1 choice onto a caller's item.
 */
using Talribex.Input;
using Talribex.Item;
using Talribex.Sound;
using Talribex.Text;
using Talribex.Time;
using TMPro;
using UnityEngine;

namespace Night {
public class GemSubTypeUI {
	const int	COUNT = 2;

	// front for work, back for info
	ItemSlot[]	vGemSlot = new ItemSlot[COUNT];

	// for front next status
	ItemSlot	newItemSlot = new ItemSlot();


	GameObject		goGroup;
	TextMeshPro		[]vTMInfo;

	GameObject		goNextInfoGroup;
	TextMeshPro		tmItemNameNext;
	TextMeshPro		tmItemInfoNext;

	FlashArrow		flashArrowUp;
	FlashArrow		flashArrowDown;

	public GemSubTypeUI(GameObject _goGroup, GameObject _goNextInfoGroup) {
		goGroup = _goGroup;
		goNextInfoGroup = _goNextInfoGroup;
		tmItemNameNext = UnityUtility.findComponentR<TextMeshPro>(goNextInfoGroup, "NAME");
		tmItemInfoNext = UnityUtility.findComponentR<TextMeshPro>(goNextInfoGroup, "INFO");
		goNextInfoGroup.SetActive(false);

		vTMInfo = new TextMeshPro[COUNT];
		for (int i = 0; i < vTMInfo.Length; ++i) {
			vTMInfo[i] = UnityUtility.findChildR(goGroup,
			"TYPE_" + i).GetComponent<TextMeshPro>();
			vGemSlot[i] = new ItemSlot();
		}

		flashArrowUp = new FlashArrow(UnityUtility.findChildR(goGroup, "Arrow_Up"));
		flashArrowDown = new FlashArrow(UnityUtility.findChildR(goGroup, "Arrow_Down"));
	}
	public void applyEnchant(ItemSlot slot) {
		// front
		ItemExt ext = vGemSlot[1].itemExt as ItemExt;
		// Slot 1 is the one applied, so whichever variant the last swap moved there is the chosen
		// one.
		slot.applyEnchant(vGemSlot[1].getGemElement(), ext.enchant);
	}
	void applyEnchant(ItemSlot slot, ItemSlot gemSlot) {
		ItemExt ext = gemSlot.itemExt as ItemExt;
		slot.applyEnchant(vGemSlot[1].getGemElement(), ext.enchant);
	}
	public enum RESULT {
		WAIT,
		CONFIRM,
		CANCEL,
	}
	public RESULT result;
	public void open(ItemSlot oriItemSlot, ItemSlot gemSlot, bool bResetOrder) {
		show(true);
		result = RESULT.WAIT;

		newItemSlot.createID(oriItemSlot.baseItem.ID);

		goNextInfoGroup.SetActive(true);
		// When bResetOrder is false, the slots keep the order left by earlier swaps and are not
		// rebuilt from gemSlot.
		if (bResetOrder) {
			for (int i = 0; i < vGemSlot.Length; ++i) {
				vGemSlot[i].createID(gemSlot.baseItem.ID);
				// Example: slot 0 gets enchant A, and slot 1 gets the enum value that follows A.
				vGemSlot[i].applyEnchant(gemSlot.getGemElement(), (ItemExt.ENCHANT)((int)ItemExt.ENCHANT.A + i));
			}
		}
		applyEnchant(newItemSlot);
		update();
	}
	public void show(bool bShow) {
		goGroup.SetActive(bShow);
	}
	public void hideNextInfo() {
		goNextInfoGroup.SetActive(false);
	}
	void update() {
		applyEnchant(newItemSlot);
		tmItemNameNext.text = ItemInfoUI.TransItemNameLevel(newItemSlot, newItemSlot.getGemElement());
		tmItemInfoNext.text = newItemSlot.getEnchantAttribInfo(true);

		// A scratch item with the same base ID is given each slot's enchant in turn, and its
		// prefix name is read into that slot's line. newItemSlot is left untouched.
		ItemSlot tempSlot = new ItemSlot();
		tempSlot.createID(newItemSlot.baseItem.ID);
		ItemNight itemNight = (ItemNight)(newItemSlot.baseItem);
		if (result == RESULT.WAIT) {
			for (int i = 0; i < vTMInfo.Length; ++i) {
				vTMInfo[i].gameObject.SetActive(true);
				applyEnchant(tempSlot, vGemSlot[i]);
				vTMInfo[i].text = tempSlot.getPreName();
			}
		} else {
			for (int i = 0; i < vTMInfo.Length; ++i) {
				vTMInfo[i].gameObject.SetActive(i == 1);
			}
		}
	}
	public void work(KeyMan keyMan, float timePass) {
		flashArrowUp.work(timePass);
		flashArrowDown.work(timePass);
		if (keyMan.isBufferMenuUp()) {
			// Up and down both swap the same two slots. They differ only in which arrow flashes
			// and which sound plays.
			ItemSlot temp = vGemSlot[1];
			vGemSlot[1] = vGemSlot[0];
			vGemSlot[0] = temp;
			flashArrowUp.beginFlash();
			GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
			update();
		} else if (keyMan.isBufferMenuDown()) {
			ItemSlot temp = vGemSlot[0];
			vGemSlot[0] = vGemSlot[1];
			vGemSlot[1] = temp;
			flashArrowDown.beginFlash();
			GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
			update();
		}
	}
}
}
