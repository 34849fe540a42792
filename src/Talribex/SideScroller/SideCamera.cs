/*
 * Moves an orthographic camera to follow a target, keeping the view inside the stage rectangle or
 * a narrower range from enablePosRange, with smooth zoom and shake. work is the per-frame step. It
 * eases the size toward the requested one, clamps the follow position, adds the shake offset,
 * rebuilds the view rectangle, then pushes the result to the Unity camera and the background
 * scroller. Camera size here means half the view width; the height comes from the aspect ratio.
 */
using UnityEngine;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.SideScroller
{
	public enum SHAKE
	{
		NULL, TINY, SMALL, MEDIUM, LARGE, HUGE
	}

	// 側視攝影機: 跟著目標, 限制在關卡或指定範圍內
	public class SideCamera
	{
		public const float STD_ASPECT = 16f / 9f;
		public const float DEFAULT_CAMERA_SIZE = 12f;	// 半寬
		const float FAR_GAP = 6f;
		const float SIZE_SPEED = 4f;

		public static Rect shareFarRect;	// 目前關卡攝影機的遠距範圍, 給不經過關卡的物件用

		public Camera cameraCom;
		public Point curPos;
		public Rect rect;
		public Rect posRange;
		public bool bFreeMove;
		public int zoomFrame;

		StageObj target;
		Rect stageRect;
		bool bPosRange;
		bool bSmoothRange;
		float defCameraSize = DEFAULT_CAMERA_SIZE;
		float curCameraSize = DEFAULT_CAMERA_SIZE;
		float toCameraSize = DEFAULT_CAMERA_SIZE;
		float drawBoundY;
		ShakeInfo shakeInfo = new ShakeInfo();
		Point shakeOffset;

		public SideCamera(Camera cam)
		{
			cameraCom = cam;
			updateRect();
		}

		public float getAspect()
		{
			if (cameraCom != null && cameraCom.aspect > 0)
				return cameraCom.aspect;
			return STD_ASPECT;
		}

		public Point getSize()
		{
			// With size 12 and a 16:9 aspect, the view is 24 by 13.5 units.
			return new Point(curCameraSize * 2, curCameraSize * 2 / getAspect());
		}

		public Point getStageUnitSize(bool bOldVersion)
		{
			// 一個畫面格 = 預設攝影機看到的大小 (舊版地圖也用同一格)
			return new Point(DEFAULT_CAMERA_SIZE * 2, DEFAULT_CAMERA_SIZE * 2 / STD_ASPECT);
		}

		public void posToStdScreenCell(Point pos, out int cellX, out int cellY, bool bOldVersion)
		{
			Point unit = getStageUnitSize(bOldVersion);
			// Floor keeps negative positions in negative cells: x = -1 with a 24-unit cell gives
			// cell -1, not 0.
			cellX = (int)Mathf.Floor(pos.x / unit.x);
			cellY = (int)Mathf.Floor(pos.y / unit.y);
		}

		public void setStageRect(Rect r, float cameraSize)
		{
			stageRect = r;
			// A size of 0 or less falls back to the default, and the camera jumps to it with no
			// easing.
			defCameraSize = cameraSize > 0 ? cameraSize : DEFAULT_CAMERA_SIZE;
			curCameraSize = toCameraSize = defCameraSize;
			bPosRange = false;
			drawBoundY = 0;
		}

		public void setTarget(StageObj so)
		{
			target = so;
			if (so != null)
				curPos = clampPos(so.pos);
			updateRect();
		}

		public StageObj getTarget() { return target; }

		public void toDefaultCameraSize() { toDefaultCameraSize(true); }
		public void toDefaultCameraSize(bool bSmooth)
		{
			toCameraSize = defCameraSize;
			drawBoundY = 0;
			if (!bSmooth)
				curCameraSize = toCameraSize;
		}

		public void setToCameraSize(float width, float height, float _drawBoundY)
		{
			// 以寬為主; 寬為0時以高換算
			if (width > 0)
				toCameraSize = width / 2;
			else if (height > 0)
				toCameraSize = height / 2 * getAspect();
			drawBoundY = _drawBoundY;
		}

		public Rect calcPosRange(float left, float top, float right, float bottom)
		{
			Point size = getSize();
			// A range smaller than the view is widened to the view size around its own center, so
			// clampPos then pins the camera to that center.
			float w = Mathf.Max(right - left, size.x);
			float h = Mathf.Max(top - bottom, size.y);
			float cx = (left + right) / 2;
			float cy = (top + bottom) / 2;
			return new Rect(cx - w / 2, cy + h / 2, cx + w / 2, cy - h / 2);
		}

		public void enablePosRange(Point leftTop, Point rightBottom)
		{
			posRange = calcPosRange(leftTop.x, leftTop.y, rightBottom.x, rightBottom.y);
			bPosRange = true;
			bSmoothRange = true;
		}

		public void disablePosRange(bool bSmooth)
		{
			bPosRange = false;
			bSmoothRange = bSmooth;
			if (!bSmooth)
				curPos = clampPos(curPos);
		}

		public Rect getPosRangeRect() { return bPosRange ? posRange : stageRect; }

		public void beginShake(SHAKE shake) { beginShake(shake, 0.3f); }
		public void beginShake(SHAKE shake, float time) { shakeInfo.beginShake(shake, time); }

		public void setPosWithShake(Point pos)
		{
			curPos = pos;
			updateRect();
			applyToCamera();
		}

		public Rect getFarRect()
		{
			// Extends the view rectangle by FAR_GAP, 6 units, on every side.
			return new Rect(rect.left - FAR_GAP, rect.top + FAR_GAP, rect.right + FAR_GAP, rect.bottom - FAR_GAP);
		}

		public void makeLayerScrollCamera()
		{
			if (cameraCom != null)
				cameraCom.orthographicSize = curCameraSize / getAspect();
			// 背景層依攝影機左下角與震動位移捲動 (LayerScroller._update)
			LayerScroller.CameraLeftBottom = new Point(rect.left, rect.bottom);
			LayerScroller.shakeOffset = shakeOffset;
		}

		Point clampPos(Point pos)
		{
			Rect range = getPosRangeRect();
			Point size = getSize();
			Point half = new Point(size.x / 2, size.y / 2);
			// drawBoundY lowers the bottom limit, letting the camera go that much below the range.
			float bottom = range.bottom - drawBoundY;
			// When the range is no larger than the view, the camera centers on it instead of
			// clamping, because the clamp bounds would cross.
			if (range.right - range.left <= half.x * 2)
				pos.x = (range.left + range.right) / 2;
			else
				pos.x = Mathf.Clamp(pos.x, range.left + half.x, range.right - half.x);
			if (range.top - bottom <= half.y * 2)
				pos.y = (range.top + bottom) / 2;
			else
				pos.y = Mathf.Clamp(pos.y, bottom + half.y, range.top - half.y);
			return pos;
		}

		void updateRect()
		{
			Point size = getSize();
			Point half = new Point(size.x / 2, size.y / 2);
			rect = new Rect(curPos.x - half.x, curPos.y + half.y, curPos.x + half.x, curPos.y - half.y);
		}

		void applyToCamera()
		{
			if (cameraCom == null)
				return;
			Vector3 p = cameraCom.transform.position;
			cameraCom.transform.position = new Vector3(curPos.x + shakeOffset.x, curPos.y + shakeOffset.y, p.z);
			makeLayerScrollCamera();
		}

		public Point getShakeOffset() { return shakeOffset; }

		public void work(float timePass)
		{
			if (zoomFrame > 0)
				zoomFrame--;
			// At a SIZE_SPEED of 4, a change from 12 to 16 takes one second.
			if (curCameraSize != toCameraSize)
				curCameraSize = Mathf.MoveTowards(curCameraSize, toCameraSize, SIZE_SPEED * timePass);

			if (!bFreeMove && target != null)
			{
				Point to = clampPos(target.pos);
				if (bSmoothRange)
				{
					// Each frame covers a fraction of the remaining distance equal to 8 times the
					// frame time, about 13% at 1/60 s; easing stops once the camera is within 0.01
					// units.
					float t = Mathf.Min(1f, timePass * 8f);
					curPos = new Point(curPos.x + (to.x - curPos.x) * t, curPos.y + (to.y - curPos.y) * t);
					if (curPos.getDistance(to) < 0.01f)
						bSmoothRange = false;
				}
				else
					curPos = to;
			}
			shakeInfo.work(timePass);
			shakeOffset = shakeInfo.calcShakeOffset();
			updateRect();
			// Shared for objects that do not go through the stage; it is set each frame after the
			// rect is rebuilt.
			shareFarRect = getFarRect();
			applyToCamera();
		}
	}
}
