/*
 * The sickle object thrown by Player. startMove launches it from just above the player toward a
 * hook at speed 20 while the blade spins. When it arrives, it starts the player's sickle act and
 * holds in HOOK mode. updateChain shows one chain link per 0.3 units of distance from the player.
 */
using Talribex.Ani;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;

namespace Night
{
	public class Sickle : StageObj
	{
		private Player player;

		public Sickle():base()
		{
			gravityScale = 0;
			enableMoveControl(true);
			moveControl.setFromToRelativeDefPos(default(Point), new Point(1, 2));

			this.mRecordMode = RecordMode.BLUE;
			targetCollideBit = 0;
			bNoWriteEditor = true;

			loadAniFile("Obj/sickle");
			this.bFaceRight = true;

			goBlade = aniObj.getUnityGO("blade");
			goHandle = aniObj.getUnityGO("handle");
			goChainHead = aniObj.getUnityGO("chain_head");

			aniObj.show(false);
		}

		/// <summary>
		/// Must be called before startMove or preWork, because getFromPos reads the player.
		/// </summary>
		public void init(Player plr)
		{
			player = plr;
		}

		public void startHide()
		{
			mode = MODE.HIDE;
			aniObj.show(false);
		}

		UnityGO goBlade;
		UnityGO goHandle;
		UnityGO goChainHead;

		const float CHAIN_SIZE = 0.3f;
		const int MAX_CHAIN = 50;
		UnityGO [] vChainGO = new UnityGO[MAX_CHAIN];

		enum MODE
		{
			HIDE,
			MOVE,
			HOOK,
		}

		MODE mode;

		private Point getFromPos()
		{
			return new Point(player.centerPos.x, player.centerPos.y + 0.5f);
		}

		public void startMove(Point targetPos)
		{
			var fromPos = getFromPos();

			setPos(fromPos);
			moveControl.setFromToAbsPos(fromPos, targetPos);
			moveControl.mode = MoveControl.MODE.FORWARD;
			moveControl.speed = 20;

			mode = MODE.MOVE;

			aniObj.show(true);
		}

		private void updateChain()
		{
			// A distance of 3 shows 10 links; from 15 units on, all 50 links show.
			int cnt = (int)(getFromPos().getDistance(this.pos) / CHAIN_SIZE);

			for (int i = 0; i < vChainGO.Length; i++)
			{
				vChainGO[i].show(i < cnt);
			}
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);

			if (mode == MODE.HIDE)
			{
				return;
			}
			if (mode == MODE.MOVE)
			{
				// Seven turns per second, so a 0.1 s frame adds 252 degrees.
				goBlade.addRotateZ(info.timeInfo.timePass * 360 * 7);
				goHandle.setRotateZ(getFromPos(), this.pos, -90);

				// Reaching the hook starts the player's act; Player.doSickleHook watches
				// bJustReach on this move control to begin the pull.
				if (moveControl.bReach)
				{

					player.actSys.startAct("使用鐮刀/跳躍");
					mode = MODE.HOOK;
				}

				updateChain();
				return;
			}
			if (mode == MODE.HOOK)
			{
				updateChain();
				return;
			}
		}
	}
}
