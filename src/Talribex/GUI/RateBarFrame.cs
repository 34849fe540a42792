/*
 * Drives composite gauges built from named child objects of a parent. RateBarFrame wraps up to
 * three RateBar quads (a value fill, a frame and a back), plus an optional indicator and
 * right-hand frame piece that slide with the fill. Each part is skipped when its name is null.
 * RateBarFrame2 is a simpler gauge that stretches one sprite's x scale instead.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.GUI;

namespace Talribex.GUI
{
	public class RateBarFrame
	{
		RateBar valueVar;
		RateBar frameBar;
		RateBar backBar;
		GameObject goRightFrame;
		Vector3 oriRightFramePos;

		GameObject goIndicator;
		Vector3 oriIndicatorPos;

		public RateBarFrame (GameObject _goParent, string valueName, string frameName, string rightFrameName, string backName, string indicatorName)
		{
			if (rightFrameName != null) {
				goRightFrame = UnityUtility.findChildR (_goParent, rightFrameName);
				oriRightFramePos = goRightFrame.transform.localPosition;
			}

			if (indicatorName != null) {
				goIndicator = UnityUtility.findChildR (_goParent, indicatorName);
				oriIndicatorPos = goIndicator.transform.localPosition;
			}

			if (valueName != null) {
				GameObject goValue = UnityUtility.findChildR (_goParent, valueName);
				valueVar = new RateBar (_goParent, goValue, valueName, -0.01f);
			}
			if (frameName != null) {
				GameObject goFrame = UnityUtility.findChildR (_goParent, frameName);
				frameBar = new RateBar (_goParent, goFrame, frameName, 0.0f);
			}
			if (backName != null) {
				GameObject goBack = UnityUtility.findChildR (_goParent, backName);
				backBar = new RateBar (_goParent, goBack, backName, 0.0f);
			}
		}

		public void setSizeRateX (int cur, int curMax, int finalMax)
		{
			// Both rates use finalMax as the denominator, so cur 30, curMax 60 and finalMax 120
			// give a value fill of 0.25 and a frame and back of 0.5.
			float vRate = (float)cur / (float)finalMax;
			float fRate = (float)curMax / (float)finalMax;

			if (valueVar != null) {
				valueVar.setSizeRateX (vRate);
			}
			if (frameBar != null) {
				frameBar.setSizeRateX (fRate);
			}
			if (backBar != null) {
				backBar.setSizeRateX (fRate);
			}
			if (goIndicator != null) {
				// Starts from the position saved at construction on every call, so offsets don't
				// build up; the shift is half the filled width. It reads valueVar, so an indicator
				// needs a value bar.
				Vector3 pos = oriIndicatorPos;
				pos.x += (valueVar.maxWidth * vRate) / 2.0f;
				goIndicator.transform.localPosition = pos;
			}
			if (goRightFrame != null) {
				Vector3 pos = oriRightFramePos;
				// Reads backBar's full width, so a right frame needs a back bar.
				pos.x += (backBar.maxWidth * fRate) / 2.0f;
				goRightFrame.transform.localPosition = pos;
			}
		}
	}

	public class RateBarFrame2
	{
		GameObject goBar;
		SpriteRenderer srSprite;

		public RateBarFrame2 (GameObject _goParent, string valueName)
		{
			if (valueName != null) {
				goBar = UnityUtility.findChildR (_goParent, valueName);
				srSprite = goBar.GetComponent<SpriteRenderer> ();
			}
		}
		public void setColor(Color color)
		{
			// Takes only the RGB of the given color and keeps the sprite's current alpha.
			srSprite.color = new Color (color.r, color.g, color.b, srSprite.color.a);
		}

		public void setSizeRateX (int cur, int curMax, int finalMax)
		{
			// Unlike RateBarFrame, this rate is cur over curMax and is capped at 1 but has no
			// lower bound; for example, cur 45 with curMax 30 scales x to 1.
			float rate = (float)cur / (float)curMax;
			if (rate > 1.0f) {
				rate = 1.0f;
			}

			goBar.transform.localScale = new Vector3 (rate, goBar.transform.localScale.y, goBar.transform.localScale.z);
		}
	}
}
