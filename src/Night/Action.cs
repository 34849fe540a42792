/*
 * Extends the base action with this game's action names, editor settings and lookups over the
 * action's event list vEvent. Init pairs every event class, and this action class, with a numeric
 * id and a name in the type registries. The setters and getters walk vEvent by runtime type. write
 * and read store the extra settings after the base data, under a version byte. After both saving
 * and loading, makeAE_HurtGateRate pairs hurt-gate events with qualifying overlap events so that
 * each gate gets the rate of its attack.
 */
using Talribex.Editor;
using UnityEngine;

using Talribex.IO;
using Talribex.SideScroller;
using Talribex.ActSystem;

namespace Night
{
    public class Action : Talribex.ActSystem.Action
    {
        /// <summary>
        /// Action names used as lookup keys; new hides the base class constants of the same name,
        /// and BLOCK and PARRY hold the same string.
        /// </summary>
        public new const string BLOCK = "防禦/格擋";
        public new const string HURT_FRONT = "受傷/正面"; 
        public new const string HURT_UP = "受傷/上仰";
        public new const string HURT_BACK = "受傷/背面";
        public new const string FAINT = "昏眩/起始";
        public new const string STAND = "站立";

        public new const string ATTACK_1 = "攻擊/第一段";
        public new const string ATTACK_2 = "攻擊/第二段";
        public new const string ATTACK_3 = "攻擊/第三段";
        public new const string ATTACK_4 = "攻擊/第四段";
        public new const string ATTACK_5 = "攻擊/第五段";

        public new const string SHOOT = "射擊";
        public new const string PARRY = "防禦/格擋";
        public new const string DODGE = "迴避";
        public new const string FALL_BACK_GROUND_START = "擊飛/地/起始";
        public new const string FALL_BACK_LOOP = "擊飛/循環";
        public new const string FALL_BACK_WAKE = "擊飛/爬起";
        public new const string FALL_BACK_AIR_START = "擊飛/空/起始";
        public new const string FALL_BACK_AIR_LOOP = "擊飛/空/循環";
        public new const string DEATH = "死亡";
        public new const string WALK = "走路";
        public new const string RUN = "跑步";
        public new const string STAND_GUARD = "站立/警戒";

        public string requireWeapon = "";    //戰技武器

        public int costSP;//角色消耗的SP

        int __extraMaxHurtGate;      //免震檔條
        /// <summary>
        /// Starts at 1 so that data saved before version 4, which lacks this field, loads as a
        /// neutral multiplier.
        /// </summary>
        float _hurtGateExtraRate =1f;

        public bool bCostSPRate;

        /// <summary>
        /// The flags are single bits (1, 2, 4), so they can share the one bit field without
        /// overlapping.
        /// </summary>
        int BIT_BLADE_SPELL { get { return 1; } }    //true:為角色太刀般若斬纏繞技能

        int BIT_HIDE_WEAPON { get { return 2; } }   //true:將武器隱藏
        public bool bHideWeapon
        {
            get { return bit.check(BIT_HIDE_WEAPON); }
            set { bit.copy(BIT_HIDE_WEAPON, value); }
        }

        int BIT_KEEP_FINAL_FRAME { get { return 4; } }//true:將動畫停在最後影格上
        public bool bKeepFinalFrame
        {
            get { return bit.check(BIT_KEEP_FINAL_FRAME); }
            set { bit.copy(BIT_KEEP_FINAL_FRAME, value); }
        }
        public float beHurtDmgRate = 1f;

        /// <summary>
        /// Backing store for bHideWeapon and bKeepFinalFrame, saved and loaded as a unit through
        /// its own write and read.
        /// </summary>
        BIT bit;

        public static void Init()
        {
            // Each event class is registered with a numeric id and a name; the ids here run from 0
            // to 23 in order.
            ActEvent.TYPE_MAN.registerType(typeof(AE_Key),0, "AE_Key");//按鈕事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Face), 1, "AE_Face");//角色朝向事件(不是畫面上的朝向而是動作上的朝向)
            ActEvent.TYPE_MAN.registerType(typeof(AE_Control), 2, "AE_Control");//操控事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Shift), 3, "AE_Shift");//位移事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Force), 4, "AE_Force");//受力事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_MoveObj), 5, "AE_MoveObj");//動物件事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Notify), 6, "AE_Notify");//提示事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_FreeFall),7, "AE_FreeFall");//自由落下事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Overlap),8, "AE_Overlap");//重疊事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Sound), 9, "AE_Sound");//音效事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Effect), 10, "AE_Effect");//影格特效事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_State), 11, "AE_State");//狀態事件(用來設定及檢查角色有沒有在某種狀態中)
            ActEvent.TYPE_MAN.registerType(typeof(AE_Climb), 12, "AE_Climb");//攀爬事件(用來設定角色到哪個高度，以及攀爬碰撞檢查)
            ActEvent.TYPE_MAN.registerType(typeof(AE_ShadowCell), 13, "AE_ShadowCell");//殘影事件(用來設定角色殘影的個數及顏色)
            ActEvent.TYPE_MAN.registerType(typeof(AE_FightBack), 14, "AE_FightBack");//反擊事件(用來設定角色反擊的傷害計算倍數)
            ActEvent.TYPE_MAN.registerType(typeof(AE_Slow), 15, "AE_Slow");//遊戲時間慢動作事件(此事件可設定遊戲慢動作的拉緩程度)
            ActEvent.TYPE_MAN.registerType(typeof(AE_TimeAct), 16, "AE_TimeAct");//遊戲時間切換事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Shake), 17, "AE_Shake");//鏡頭震動事件(用來製造鏡頭震動效果)
            ActEvent.TYPE_MAN.registerType(typeof(AE_Trail), 18, "AE_Trail");//殘像拖尾事件(可在軌跡上製造殘像效果)
            ActEvent.TYPE_MAN.registerType(typeof(AE_HurtGate), 19, "AE_HurtGate");//免震檔條事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_SoundLine), 20, "AE_SoundLine");//音效連線事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_Death), 21, "AE_Death");//死亡事件(自動轉換到死亡動畫)
            ActEvent.TYPE_MAN.registerType(typeof(AE_Rush), 22, "AE_Rush");//衝撞施力事件
            ActEvent.TYPE_MAN.registerType(typeof(AE_ExtForce), 23, "AE_ExtForce)");//外部施力事件

            // Registers this subclass itself in the action type registry under id 0.
            Talribex.ActSystem.Action.TYPE_MAN.registerType(typeof(Night.Action), 0, "Night.Action");
        }

        public override void onStart(Talribex.ActSystem.ActInfo _info)
        {
            base.onStart(_info);
        }

        public void setDamageComTarget(DamageCom.TARGET target)
        {
            // Forwards the target to every effect event; other event types are skipped.
            for (int i = 0; i < vEvent.Count; i++)
            {
                if (vEvent[i] is AE_Effect)
                    ((AE_Effect)vEvent[i]).setDamageComTarget(target);
            }
        }

        public void setAE_ShiftExtRate(float extRateX)
        {
            // Sets the horizontal rate on every shift event, not just the first.
            foreach (var ev in vEvent)
            {
                if (ev is AE_Shift)
                {
                    ((AE_Shift)ev).extRateX = extRateX;
                }
            }
        }

        public void setAE_KeyLinkFrame(string eventGroupName , int workFrame)
        {
            // Matches on idName and updates every match, so all key events of one group get the
            // same work frame.
            foreach (var ev in vEvent)
            {
                if (ev is AE_Key)
                {
                    AE_Key keyE = (AE_Key)ev;
                    if (keyE.idName == eventGroupName)
                    {
                        keyE.workFrame = workFrame;
                    }
                }
            }
        }

        //設定按件起始影格到結束影格
        public AE_Key setAE_KeyFrame(string linkActName, int frameBegin, int frameEnd)
        {
            // Only the first key event whose actName matches is changed, and frameToTime then
            // refreshes its timing from the new frames. Returns that event, or null when none
            // matches.
            foreach (var ev in vEvent)
            {
                if (ev is AE_Key)
                {
                    AE_Key keyE = (AE_Key)ev;
                    if (keyE.actName == linkActName)
                    {
                        keyE.beginFrame = frameBegin;
                        keyE.endFrame = frameEnd;
                        keyE.frameToTime();
                        return keyE;
                    }
                }
            }
            return null;
        }

        public AE_Key getAE_Key(string linkActName)
        {
            // Returns the first key event linked to the named action, or null.
            foreach (var ev in vEvent)
            {
                if (ev is AE_Key)
                {
                    AE_Key keyE = (AE_Key)ev;
                    if (keyE.actName == linkActName)
                    {
                        return keyE;
                    }
                }
            }
            return null;
        }

        public AE_Shift getAE_Shift()
        {
            // Returns the first shift event in list order, or null; any later shift events are
            // ignored.
            foreach (var ev in vEvent)
            {
                if (ev is AE_Shift)
                {
                    return (AE_Shift)ev;
                }
            }
            return null;
        }

        public AE_Force getAE_Force()
        {
            // Returns the first force event in list order, or null.
            foreach (var ev in vEvent)
            {
                if (ev is AE_Force)
                {
                    return (AE_Force)ev;
                }
            }
            return null;
        }




        public override void write(BinWriter io)
        {
            base.write(io);

            // read checks this version field by field, so the order of writes here must match
            // read. A new field belongs at the end, under a higher version.
            byte ver = 6;
            io.write(ver);
            io.write(costSP);
            bit.write(io);
            io.write(__extraMaxHurtGate);
            io.write(_hurtGateExtraRate);
            io.write(requireWeapon);
            io.write(bCostSPRate);

            // Runs after the fields are written, so the hurt-gate rates on the events are rebuilt
            // from the current overlap events.
            makeAE_HurtGateRate();
        }

        void makeAE_HurtGateRate()
        {
            // Holds at most 30 rates; i0 counts how many were collected, and collection stops at
            // 30.
            float[] rate = new float[30];
            int i0 = 0;
            for (int i = 0; i < vEvent.Count; i++)
            {
                if (vEvent[i] is AE_Overlap)
                {
                    AE_Overlap overE = vEvent[i] as AE_Overlap;              
                    // Only these four hurt kinds give a rate; others, and overlap events without
                    // them, are passed over. Rates keep the list order of their events.
                    if (overE.hurt == AE_Overlap.HURT.NORMAL_UP ||
                        overE.hurt == AE_Overlap.HURT.NORMAL        ||
                        overE.hurt == AE_Overlap.HURT.HIT_FALL_BACK ||
                        overE.hurt == AE_Overlap.HURT.HIT_FALL_HIGH)
                    {
                        rate[i0] = overE.getAtkHurtGateRate();
                        i0++;
                        if (i0 >= rate.Length)
                            break;
                    }
                }
            }

            // Hands the collected rates to hurt-gate events in list order, and gates past the last
            // rate get 1. Example: two qualifying overlaps with rates a and b and three gates give
            // the gates a, b and 1.
            int i1 = 0;
            for (int i = 0; i < vEvent.Count; i++)
            {
                if (vEvent[i] is AE_HurtGate)
                {
                    if (i1 < i0)
                    {
                        ((AE_HurtGate)(vEvent[i])).setHurtGateRate(rate[i1]);
                        i1++;
                    }
                    else
                    {
                        ((AE_HurtGate)(vEvent[i])).setHurtGateRate(1);
                    }
                }
            }
        }

        public override void read(BinReader io)
        {
            // Base data comes first, matching the order used in write.
            base.read(io);

            byte ver;
            io.read(out ver);
            // Each field is read only if the saved version includes it, and older data leaves the
            // rest at their initial values. Example: a version 3 file sets costSP, the flags and
            // __extraMaxHurtGate, while _hurtGateExtraRate stays 1, requireWeapon keeps its
            // initializer and bCostSPRate stays false.
            if (ver >= 1)
                io.read(out costSP);
            if (ver >= 2)
            {
                bit.read(io);
            }
            if (ver >= 3)
                io.read(out __extraMaxHurtGate);
            if (ver >= 4)
                io.read(out _hurtGateExtraRate);
            if (ver >= 5)
                io.read(out requireWeapon);
            if (ver >= 6)
                io.read(out bCostSPRate);
            

            // Rebuilds the gate rates after loading, as write does after saving.
            makeAE_HurtGateRate();
            ver++;
        }
 

        public override void makeSubGUI()
        {                   
            // Each widget returns the edited value, which is assigned back to its field or
            // property at once; the flag toggles go through the bit-field setters.
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("消耗SP", 100);
            costSP = ED_GUI.IntField(costSP, 50);
            ED_GUI.LabelField("(弓箭)額外消耗SP", 100);
            bCostSPRate = ED_GUI.Toggle(bCostSPRate, 20);
            ED_GUI.LabelField("隱藏武器", 100);
            bHideWeapon= ED_GUI.Toggle(bHideWeapon, 50);
            ED_GUI.LabelField("動畫停格", 100);
            bKeepFinalFrame = ED_GUI.Toggle(bKeepFinalFrame, 50);
            ED_GUI.LabelField("戰技武器", 100);
            requireWeapon = ED_GUI.TextField(requireWeapon,120);
            ED_GUI.EndHorizontal();
        }
    }
}
