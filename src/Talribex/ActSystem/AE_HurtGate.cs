/*
 * Defines abstract action events that an Action runs through work(ActInfo) on each update. They
 * fire a subclass hook at a trigger time (AE_Slow, AE_ShadowCell), across a frame range
 * (AE_FightBack) or when a clock finishes (AE_Time). AE_HurtGate scales hurt-gate maximums by a
 * rate, AE_Climb records itself on the action system, and AE_FreeFall pushes the stage object.
 * Every work here returns false except when AE_Time passes on its hook's result, so the action's
 * event loop usually keeps going. Each event writes a version byte after base.write and reads that
 * byte back, and where fields were added later, read checks it so older data keeps defaults.
 */
using UnityEngine;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.ActSystem ;

namespace Talribex.ActSystem
{
    public abstract class AE_HurtGate : ActEvent
    {
        private int _hurtGate;

        /// <summary>
        /// Scales the caller's maximum by hurtGateRate and truncates toward zero: a maximum of 100
        /// at rate 0.75 gives 75, and a maximum of 10 at rate 0.33 gives 3.3, which truncates to 3.
        /// </summary>
        public int getMonsterHurtGate(int maxMonsterHurtGate)
        { return (int) (maxMonsterHurtGate * hurtGateRate); }
        /// <summary>
        /// Same scaling as the monster getter, applied to the hero maximum, so both gates share one
        /// rate.
        /// </summary>
        public int getHeroHurtGate(int maxHeroHurtGate)
        { return (int) (maxHeroHurtGate * hurtGateRate) ; }
        public void setHurtGateRate(float r)
        { hurtGateRate = r ; }
        
        /// <summary>
        /// Defaults to 1, so each gate equals the full maximum until setHurtGateRate or read
        /// changes it.
        /// </summary>
        private float hurtGateRate = 1 ;
        public AE_HurtGate()
        {
        }


        /// <summary>
        /// Does nothing at run time and returns false, so Action.work moves on to the next event.
        /// </summary>
        public override bool work(ActInfo _info)
        {
            return false;
        }


        /// <summary>
        /// Layout after the base data is version byte 1, the int gate, then the float rate, and
        /// read must take the fields in this same order.
        /// </summary>
        override public void write(BinWriter io)
        {
            base.write(io);
            byte version = 1;
            io.write(version);
            io.write(_hurtGate);
            io.write(hurtGateRate);

        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;
            io.read(out version);
            io.read(out _hurtGate);
            // Version 0 data has no rate, so hurtGateRate keeps its current value, which is 1 on a
            // freshly built object.
            if (version >= 1)
                io.read(out hurtGateRate);
            version++;

        }

        public override void release()
        {

        }

        override public void makeGUI(FN_ActionList fnActList)
        {
            base.makeGUI(fnActList);
            // Shows the rate only as a label, so this editor row offers no way to change it.
            ED_GUI.LabelField(hurtGateRate.ToString());


        }
    }

    // 每N秒 執行一次
    public abstract class AE_Time : ActEvent
    {

        /// <summary>
        /// Called by work each time the clock finishes, and its return value becomes work's result,
        /// so returning true stops Action.work from running later events in that update.
        /// </summary>
        public abstract bool onTimeUp(ActInfo _info);
        /// <summary>
        /// Built with the bounds 5.00 and 10.00, which read then replaces with saved data through
        /// clock.read and which the editor can change.
        /// </summary>
        private Talribex.Time.RangeClock clock = new Talribex.Time.RangeClock(5.00f, 10.00f);
        public AE_Time()
        {
        }
        /// <summary>
        /// Restarting on every action start means time from an earlier run of the action does not
        /// carry over into this one.
        /// </summary>
        public override void onStartAct(ActInfo _info)
        {
            clock.restart();
        }
        public override bool work(ActInfo _info)
        {
            // Advances the clock by the update's elapsed time taken from ActInfo.timePass.
            clock.work(_info.timePass);
            if (clock.bEnd)
            {
                // Restarting before the hook starts the next period even when onTimeUp returns
                // true and ends this update early.
                clock.restart();
                return onTimeUp(_info);
            }

            return false;
        }
        override public void write(BinWriter io)
        {
            base.write(io);
            byte version = 0 ;
            io.write(version);
            // The clock writes its own data after version 0, and read mirrors this order.
            clock.write(io) ;
        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;
            io.read(out version);
            clock.read(io) ;
            version++;
        }

        public override void release()
        {

        }

        override public void makeGUI(FN_ActionList fnActList)
        {
            // When the static flag AE_Slow.bOnyEditSound is set, the editor draws nothing for this
            // event, not even the base fields; the Slow, FightBack, ShadowCell and Climb events
            // check the same flag.
            if (AE_Slow.bOnyEditSound)
            {
                return;
            }
            base.makeGUI(fnActList);
            clock.makeGUI(true) ;



        }
    }


    // 敵人慢動作
    public abstract class AE_Slow : ActEvent
    {
        /// <summary>
        /// Subclass hook that work calls once the trigger time is reached.
        /// </summary>
        public abstract void onTrigger(ActInfo _info);
        /// <summary>
        /// This class never reads these three values at run time; it only saves, loads and edits
        /// them.
        /// </summary>
        public float initSpeed = 0.5f;
        public float finalSpeed = 0.5f;
        public float time = 0.5f;

        public AE_Slow()
        {
            // Sets the trigger frame to 0 by default, and read or the editor may change it later.
            setTriggerFrame(0);

        }



        public override bool work(ActInfo _info)
        {
            // onTrigger runs only on updates where isTriggerTime accepts this event's trigger
            // time, and work returns false either way so later events still run.
            if (_info.sys.isTriggerTime(getTriggerTime(), false))
            {
                onTrigger(_info);
            }

            return false;
        }
        override public void write(BinWriter io)
        {
            base.write(io);
            // The stored order is initSpeed, time, finalSpeed, which differs from the editor row,
            // and read follows the stored order.
            byte version = 1 ;
            io.write(version) ;
            io.write(initSpeed);
            io.write(time);
            io.write(finalSpeed);
        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;
            io.read(out version) ;
            io.read(out initSpeed);
            io.read(out time);
            // Version 0 stored a single speed, so finalSpeed copies initSpeed and both load equal,
            // for example 0.5 and 0.5.
            if (version >= 1)
                io.read(out finalSpeed);
            else
                finalSpeed = initSpeed;

            version++;
        }

        public override void release()
        {

        }

        override public void makeGUI(FN_ActionList fnActList)
        {
            if (AE_Slow.bOnyEditSound)
            {
                return;
            }

            base.makeGUI(fnActList);
            ED_GUI.BeginHorizontal();
            // The label names start speed, end speed and duration, in the same order as the three
            // fields below it.
            ED_GUI.LabelField("起始速度,結束速度,持續時間", 250);
            initSpeed = ED_GUI.FloatField(initSpeed, 50);
            finalSpeed = ED_GUI.FloatField(finalSpeed, 50);
            time = ED_GUI.FloatField(time, 50) ;
            ED_GUI.EndHorizontal();



        }
    }

    // 反擊
    public abstract class AE_FightBack : ActEvent
    {
        /// <summary>
        /// Bit 0 of bit holds bAutoNextAct, and the whole flag set is saved as one unit from
        /// version 2 on.
        /// </summary>
        const int BIT_AUTO_NEXT_ACT = 1 << 0;

        BIT bit;
        public bool bAutoNextAct
        {
            get { return bit.check(BIT_AUTO_NEXT_ACT); }
            set { bit.copy(BIT_AUTO_NEXT_ACT, value); }
        }
        /// <summary>
        /// Saved and loaded with the event, but this class does not read it at run time.
        /// </summary>
        public string fightActName = "";
        public float slowTime = 0.5f;
        public abstract void onTrigger(ActInfo _info);

        public AE_FightBack()
        {
            setTriggerFrame(0);

        }



        public override bool work(ActInfo _info)
        {
            // Uses the event's frame range instead of a single trigger time, so onTrigger runs on
            // every update that checkRange accepts, not just once.
            if (checkRange(_info.sys.curTime, _info.sys.curAniTime))
            {
                onTrigger(_info);
            }

            return false;
        }
        override public void write(BinWriter io)
        {
            base.write(io);
            // Version 2 layout is name, slowTime, then flags; read reads slowTime only from
            // version 1 and flags only from version 2, so older data keeps the defaults.
            byte version = 2;
            io.write(version);
            io.write(fightActName);
            io.write(slowTime);
            bit.write(io);
        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;
            io.read(out version);
            io.read(out fightActName);
            
            if (version >= 1)
                io.read(out slowTime);
            if (version >= 2)
                bit.read(io);
            version++;

        }

        public override void release()
        {

        }

        override public void makeGUI(FN_ActionList fnActList)
        {
            if (AE_Slow.bOnyEditSound)
            {
                return;
            }
            base.makeGUI(fnActList);
            // Only slowTime is editable in this row, while fightActName and bAutoNextAct come from
            // read or from code that assigns them.
            slowTime = ED_GUI.FloatField(slowTime, 50);



        }
    }

    // 幻影過度
    public abstract class AE_ShadowCell : ActEvent
    {

        /// <summary>
        /// Both colours are stored only from version 1, so older data leaves them at their current
        /// values, which is the default Color on a new object.
        /// </summary>
        public Color initColor;
        public Color endColor;
        public abstract void onTrigger(ActInfo _info);
        public float shadowTime = 1.0f;
        public float shadowGapTime = 0.3f;
        public float cellTime = 0.1f;
        public float shadowDist = 1.5f;

        public AE_ShadowCell()
        {
            setTriggerFrame(0);

        }



        public override bool work(ActInfo _info)
        {
            // Fires the same way as AE_Slow, calling onTrigger at the trigger time and always
            // returning false.
            if (_info.sys.isTriggerTime(getTriggerTime(), false))
            {
                onTrigger(_info);
            }

            return false;
        }
        override public void write(BinWriter io)
        {
            base.write(io);
            // The stored order puts cellTime before shadowDist, while the editor row shows
            // shadowDist first, and read follows the stored order.
            byte version = 1;
            io.write(version);
            io.write(shadowTime);
            io.write(shadowGapTime);
            io.write(cellTime);
            io.write(shadowDist);

            io.write(initColor);
            io.write(endColor);

        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;
            io.read(out version);
            io.read(out shadowTime);
            io.read(out shadowGapTime);
            io.read(out cellTime);
            io.read(out  shadowDist);
            if (version >= 1)
            {
                io.read(out initColor);
                io.read(out endColor);

            }

            version++;
        }

        public override void release()
        {

        }

        override public void makeGUI(FN_ActionList fnActList)
        {
            if (AE_Slow.bOnyEditSound)
            {
                return;
            }
            base.makeGUI(fnActList);
            ED_GUI.BeginHorizontal();
            // The label names total time, spawn time, spawn distance and fade time, matching the
            // four float fields below, and the two colour fields follow it with no label.
            ED_GUI.LabelField("總時間, 產生時間, 產生距離, 消失時間", 200);
            shadowTime = ED_GUI.FloatField(shadowTime, 50);
            shadowGapTime = ED_GUI.FloatField(shadowGapTime, 50);
            shadowDist = ED_GUI.FloatField(shadowDist, 50);
            cellTime = ED_GUI.FloatField(cellTime, 50);
            initColor = ED_GUI.ColorField(initColor, 50);
            endColor = ED_GUI.ColorField(endColor, 50);
            ED_GUI.EndHorizontal();



        }
    }

    public abstract class AE_Climb : ActEvent
    {

        public AE_Climb()
        {
        }


        /// <summary>
        /// Sets sys.curAEClimb to this event when it is marked always, when checkRange accepts the
        /// current times, or at its trigger time. It never clears that field, and if several climb
        /// events match in one update, the last one to run wins.
        /// </summary>
        public override bool work(ActInfo _info)
        {
            if (isAlways())
            {
                _info.sys.curAEClimb = this;

            }
            if (checkRange(_info.sys.curTime, _info.sys.curAniTime))
            {
                _info.sys.curAEClimb = this;
            }
            else if (_info.sys.isTriggerTime(getTriggerTime(), false))
            {
                _info.sys.curAEClimb = this;
            }
            return false;
        }
        override public void write(BinWriter io)
        {
            base.write(io);
            // Only a version byte follows the base data, and read takes it back so the rest of the
            // stream stays aligned.
            byte version = 0 ;
            io.write(version) ;
        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;
            io.read(out version) ;
            version++;
        }

        public override void release()
        {

        }

        override public void makeGUI(FN_ActionList fnActList)
        {
            if (AE_Slow.bOnyEditSound)
            {
                return;
            }
            base.makeGUI(fnActList);





        }
    }

    /// <summary>
    /// 自由落體
    /// </summary>
    public abstract class AE_FreeFall : ActEvent
    {
        /// <summary>
        /// A force given for a right-facing object, applied at time 0.
        /// </summary>
        public Point initSpeed;
        public AE_FreeFall()
        {
        }

        public override bool work(ActInfo info )
        {
            if (info.sys.isTriggerTime(0, false))
            {
                // When the object faces left, only x is negated, so an initSpeed of (3, 5) becomes
                // a force of (-3, 5).
                if (info.stageObj.bFaceRight)
                    info.stageObj.addForce(initSpeed);
                else
                    info.stageObj.addForce(-initSpeed.x, initSpeed.y);
            }
            this.isAlways();

            return false;
        }
        override public void write(BinWriter io)
        {
            base.write(io);
            byte version = 0 ;
            io.write(version) ;
            initSpeed.write(io);
        }
        override public void read(BinReader io)
        {
            base.read(io);
            byte version;

            io.read(out version) ;
            initSpeed.read(io) ;
            version++;
        }
        public override void release()
        {

        }
    }

}
