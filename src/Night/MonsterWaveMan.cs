/*
 * Runs a chain of monster waves read from consecutive table rows. begin loads waves from initRow
 * onward until it reaches a row with no next-wave time. work then shows a 3 start countdown and
 * drives only the current wave until that wave sets bNextWave, then moves to the next. Passed
 * waves are not worked again, so their monsters are not retargeted, but every wave is still
 * checked on each call so that dead monsters get flagged.
 */
using System;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Time;
using Talribex.Geometry;

namespace Night
{
    class MonsterWaveMan
    {
        public static MonsterWaveMan theOne;
        int offset;
        bool bAlreadyBegin;
        List<MonsterWave> vMonstetWave = new List<MonsterWave>();
        Clock initClock = new Clock(3);

        public MonsterWaveMan()
        {
            theOne = this;
            // Ending the clock here keeps work from showing a countdown before begin restarts it.
            initClock.setEnd();
        }
        public void begin(int initRow)
        {
            // Further begin calls are ignored until clear resets bAlreadyBegin.
            if (bAlreadyBegin)
            {
                return;
            }
            bAlreadyBegin = true;
            offset = 0;
            initClock.restart();
            vMonstetWave.Clear();
            int curRow = initRow;
            while (true)
            {
                MonsterWave w = new MonsterWave();
                w.inportTable(curRow);
                vMonstetWave.Add(w);
                // The chain ends at the first row whose column B is not positive, so the table
                // must end each chain with such a row.
                if (!w.hasNextWave())
                {
                    break;
                }
                curRow = curRow + 1;
            }
        }
        public void clear()
        {
            GameUI.theOne.statusWnd.tmSpawnTime.text = "";
            initClock.setEnd();
            bAlreadyBegin = false;
            for (int i = 0; i < vMonstetWave.Count; i++)
            {
                vMonstetWave[i].clear();
            }
            vMonstetWave.Clear();
            offset = 0;
        }
        public void work(float timePass)
        {
            // The text is blanked on each call and only refilled by the start countdown or by the
            // current wave's countdown.
            GameUI.theOne.statusWnd.tmSpawnTime.text = "";
            initClock.work(timePass);
            if (!initClock.bEnd)
            {
                string s = initClock.curR.ToString("#0.0");
                GameUI.theOne.statusWnd.tmSpawnTime.text = s;
                return;
            }
            if (offset < vMonstetWave.Count)
            {
                vMonstetWave[offset].work(timePass);
                if (vMonstetWave[offset].bNextWave)
                {
                    offset++;
                }
            }
            for (int i = 0; i < vMonstetWave.Count; i++)
            {
                vMonstetWave[i].markDead();
            }
        }
    }
}
