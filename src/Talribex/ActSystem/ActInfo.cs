/*
 * Bundles the per-update context that init fills (stage object, action system, current action,
 * elapsed time and key manager), which Action.work and each ActEvent.work read.
 */
using UnityEngine;
using System;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Editor;

namespace Talribex.ActSystem
{
    public class ActInfo
    {
        public Talribex.SideScroller.StageObj stageObj;
        public ActionSys sys;
        public Action act;
        public float timePass;
        public Talribex.Input.KeyMan keyMan;


        public void init(Talribex.Input.KeyMan _keyMan, Talribex.SideScroller.StageObj _stageObj, ActionSys _actSys, Action _curAct, float _timePass)
        {
            stageObj = _stageObj;
            keyMan = _keyMan;
            sys = _actSys;
            act = _curAct;
            timePass = _timePass;
        }
    }
}
