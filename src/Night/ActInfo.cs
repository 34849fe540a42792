/*
 * Extends the base per-action context with a key manager and a stage object, which init stores on
 * this subclass's own fields after passing all five values to the base init.
 */
using UnityEngine;
using System;

using Talribex.SideScroller;
using Talribex.ActSystem;

namespace Night
{
    public class ActInfo : Talribex.ActSystem.ActInfo
    {
        public KeyMan keyMKan;
        public StageObj stageObj;

        public void init(KeyMan _keyMan , StageObj _stageObj , ActionSys _actSys, Action _curAct, float _timePass)
        {
            base.init(_keyMan,_stageObj,_actSys,_curAct,_timePass);
            stageObj = _stageObj;
            sys = _actSys;
            act = _curAct;
            timePass = _timePass;
            keyMKan = _keyMan;
        }
    }
}
