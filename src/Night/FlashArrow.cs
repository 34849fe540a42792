/*
 * Lights an arrow child briefly. `beginFlash` shows it and restarts a 0.2-second clock, and
 * `work`, called each frame with elapsed time, hides it once the clock ends.
 */
using Talribex.Time;
using UnityEngine;
namespace Night {
public class FlashArrow {
	enum MODE {
		NORMAL,
		FLASH
	}
	MODE			mode;
	GameObject		goArrow;
	Clock			clock = new Clock(0.2f);
	public FlashArrow(GameObject goGroup) {
		goArrow = UnityUtility.findChildR(goGroup, "Arrow_Light");
		goArrow.SetActive(false);
		clock.setEnd();
	}
	public void beginFlash() {
		mode = MODE.FLASH;
		goArrow.SetActive(true);
		clock.restart();
	}
	public void work(float timePass) {
		if (mode == MODE.FLASH) {
			clock.work(timePass);
			if (clock.bEnd) {
				mode = MODE.NORMAL;
				goArrow.SetActive(false);
			}
		}
	}

}
}
