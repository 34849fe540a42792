/*
 * Two commands move a StageObj through its moveControl. start sets the path, speed and forward
 * mode, then each work call checks bReach and sets bEnd so isEnd reports completion.
 * CmdMoveRelative moves by an offset from a default origin, while CmdMoveTarget heads for an
 * absolute point.
 */
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Physic;

namespace Talribex.SideScroller
{
	class CmdMoveRelative : ObjCmd
	{
		public float speed = 1.0f;
		public Point relativePos;
		private bool bEnd;

		public CmdMoveRelative(Point _relativePos, float _speed)
		{
			relativePos = _relativePos;
			speed = _speed;
		}

		public override bool isEnd()
		{
			return bEnd;
		}

		public override void start(StageObj so)
		{
			so.moveControl.setFromToRelativeDefPos(default(Point), relativePos);
			so.moveControl.speed = speed;
			so.moveControl.mode = MoveControl.MODE.FORWARD;
		}

		public override void work(StageObj so, TimeInfo timeInfo)
		{
			if (so.moveControl.bReach)
			{
				bEnd = true;
			}
		}
	}
	
	class CmdMoveTarget : ObjCmd
	{
		public float speed = 1.0f;
		public Point targetPos;
		private bool bEnd;

		public CmdMoveTarget(Point _targetPos, float _speed)
		{
			targetPos = _targetPos;
			speed = _speed;
		}

		public override bool isEnd()
		{
			return bEnd;
		}

		public override void start(StageObj so)
		{
			// The origin is the object's position at the moment start runs.
			so.moveControl.setFromToAbsPos(so.pos, targetPos);
			so.moveControl.speed = speed;
			so.moveControl.mode = MoveControl.MODE.FORWARD;
		}

		public override void work(StageObj so, TimeInfo timeInfo)
		{
			if (so.moveControl.bReach)
			{
				bEnd = true;
			}

		}
	}
}
