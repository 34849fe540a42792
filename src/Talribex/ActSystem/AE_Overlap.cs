/*
 * Fires the abstract onTriggerOverlap with a duration that depends on how the event is timed. A
 * range fires at its begin time with the range length, or, if the begin was not hit, at its end
 * time with a near-zero length. An always-on event fires once with 9999. A single-frame event
 * fires once with 0. bWork latches one-shot modes until the next act start. The data also carries
 * hurt type, force, collide shape, attack sound, hit group name and a destructive flag, serialized
 * at version 6.
 */
using Talribex.Editor;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Input;

namespace Talribex.ActSystem
{
    public abstract partial class AE_Overlap : ActEvent
    {
        public enum COLLIDE
        {
            BOX,
            LINE,
            POLYGON,
        }

        /// <summary>
        /// The int value is what gets serialized. NORMAL is an alias equal to NORMAL_BACK, so both
        /// write as 0.
        /// </summary>
        public enum HURT
        {
            NORMAL_BACK,
            HIT_FALL_BACK,
            DODGE_DETECT,
            EXECUTION_A,
            HIT_FALL_HIGH,
            EXECUTION_B,
            NORMAL_UP,
            NORMAL = NORMAL_BACK,
        }

        /// <summary>
        /// Popup labels indexed by the HURT value, so their order must follow the enum's
        /// declaration order.
        /// </summary>
        public static string[] vHurtName = new string[] {
            " 受傷_向後",
            "擊飛_向後",
            "閃躲預判",
            "斬殺_過程",
            "擊飛_向上",
            "斬殺_終止",
            "受傷_向上"
        };
        static string[] vColilideStr = new string[] { "方塊", "線條", "多邊形" };
        public HURT hurt;
        public COLLIDE collide;
        public Point force;

        /// <summary>
        /// Latch for the always and single-frame modes, cleared in onStartAct. Range mode never
        /// sets it.
        /// </summary>
        bool bWork;
        /// <summary>
        /// Records that the range fired at its begin time, which suppresses the end-time fallback.
        /// </summary>
        bool bTriggerAtBeginTime;
        public string goBoxName = "?";
        public int atkSound;
        bool bBreakDestructive;

        public string groupName = "";

        #region 建構
        public AE_Overlap()
        {
            setTriggerFrame(0);
        }

        public override void onStartAct(ActInfo _info)
        {
            base.onStartAct(_info);
            bWork = false;
            bTriggerAtBeginTime = false;
        }
        #endregion

        #region 工作
        public abstract void onTriggerOverlap(ActInfo info, float timeLen);

        public override bool work(ActInfo _info)
        {
            if (bWork) { return false; }

            // ANIMATION range uses the looping animation clock, so the flags below must let it
            // fire again on later loops.
            bool isByMoving = this.range == RANGE.ANIMATION;

            if (this.isRange())
            {
                if (_info.sys.isTriggerTime(_beginTime, isByMoving))
                {
                    // With frames 3 to 9, the duration passed is getRangeTime() = (9-3)/30 = 0.2
                    // s.
                    this.onTriggerOverlap(_info, this.getRangeTime());
                    bTriggerAtBeginTime = true;

                }

                // If the begin time was skipped, for example because the act started inside the
                // range, the overlap still fires once at the end with a tiny length.
                if (bTriggerAtBeginTime == false && _info.sys.isTriggerTime(_endTime, isByMoving))
                {
                    this.onTriggerOverlap(_info, 0.0001f);
                }

                // Clearing the flag once action time passes _endTime re-enables the end-time
                // fallback for later animation loops.
                if (isByMoving && _info.sys.curTime > this._endTime)
                {
                    this.bTriggerAtBeginTime = false;
                }

            }
            else if (this.isAlways())
            {
                // 9999 serves as an effectively unbounded duration for an always-on event, and it
                // fires only once per act.
                this.onTriggerOverlap(_info, 9999);
                bWork = true;
            }
            else if (_info.sys.isTriggerTime(this.getTriggerTime(), isByMoving))
            {
                this.onTriggerOverlap(_info, 0);

                bWork = true;
            }

            return false; // 還有別的行為要繼續做
        }
        #endregion

        #region 功能
        /// <summary>
        /// Field order must match read. Fields arrive by version: hurt (v1), force (v2), collide as
        /// a byte (v3), atkSound (v4), groupName (v5), bBreakDestructive (v6).
        /// </summary>
        public override void write(BinWriter io)
        {
            base.write(io);

            byte version = 6;
            io.write(version);
            io.write(goBoxName);
            io.write((int)hurt);
            force.write(io);
            io.write((byte)collide);
            io.write(this.atkSound);
            io.write(this.groupName);
            io.write(this.bBreakDestructive);
        }

        public override void read(BinReader io)
        {
            base.read(io);

            byte version;
            io.read(out version);

            io.read(out goBoxName);
            // Fields absent from older versions keep their current values.
            if (version >= 1)
            {
                int n;
                io.read(out n);
                hurt = (HURT)n;
            }

            if (version >= 2)
            {
                force.read(io);
            }

            if (version >= 3)
                this.collide = (COLLIDE)io.readByte();

            if (version >= 4)
                io.read(out this.atkSound);

            if (version >= 5)
                io.read(out this.groupName);

            if (version >= 6)
                io.read(out this.bBreakDestructive);
            version++;
        }

        public override void release()
        {

        }

        /// <summary>
        /// bBreakDestructive is serialized but has no editor control here.
        /// </summary>
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (ActEvent.bOnyEditSound)
                return;

            base.makeGUI(fnActList);

            goBoxName = ED_GUI.TextField("BoxCollider2D", goBoxName, 250);
            hurt = (HURT)ED_GUI.Popup((int)hurt, vHurtName, 100);
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("力量X,Y", 60);
            force.x = ED_GUI.FloatField(force.x, 50);
            force.y = ED_GUI.FloatField(force.y, 50);
            ED_GUI.EndHorizontal();
            this.collide = (COLLIDE)ED_GUI.Popup("攻擊判定", (int)this.collide, vColilideStr, 250);
            this.atkSound = ED_GUI.Popup("攻擊聲音", this.atkSound, DamageSound.vAtkName, 250);
            this.groupName = ED_GUI.TextField("擊中群組名稱", this.groupName, 250);
        }
        #endregion
    }//end class
}//endnamespace
