/*
 * Keeps a fog-of-war map for the window. Explored cells are stored per stage ID as packed 64-bit
 * keys of 10-unit grid coordinates. updateHeroMask marks the hero's cell and its neighbours and
 * redraws only when the window is shown. Secret areas are named child objects under the map that
 * are switched on or off and remembered in a set. open centres the view on the hero, and work
 * scrolls it with the move keys or closes the window after the key is released. write and read
 * store and restore both the explored cells and the secret areas in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.IO;
using Talribex.Text;
using Talribex.SideScroller;

namespace Night
{
    // 地圖: 主角走過的格子 (每關一份) 解開迷霧, 腳本開關的秘密區域; 都寫進存檔
    public class MapWnd : PrefabWnd
    {
        /// <summary>
        /// A map cell covers 10 world units, and map-space positions are world positions divided by
        /// this value.
        /// </summary>
        public const float CELL_SIZE = 10f;
        /// <summary>
        /// SCROLL_SPEED is the view movement in map units, which are cells, per second.
        /// </summary>
        const float SCROLL_SPEED = 2f;

        Hero hero;
        bool bReturnSideMenu;
        /// <summary>
        /// dExplored maps a stage ID to the set of packed cell keys explored in that stage.
        /// </summary>
        Dictionary<string, HashSet<long>> dExplored = new Dictionary<string, HashSet<long>>();
        HashSet<string> vSecretArea = new HashSet<string>();
        GameObject goMap;
        GameObject goHeroMark;
        TextMeshPro tmStageName;
        TextMeshPro tmExplored;
        Vector3 viewPos;

        GameObject child(string name)
        {
            return SubUI.FindChild(goUI, name);
        }

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Map", "UI/UI_FULL/UI_MAP", 6, 0, 4, 8);
            goMap = child("MAP");
            goHeroMark = SubUI.FindChild(goMap, "HERO");
            tmStageName = child("STAGE_NAME").GetComponent<TextMeshPro>();
            tmExplored = child("EXPLORED").GetComponent<TextMeshPro>();
            show(false);
        }

        static long CellKey(int x, int y)
        {
            // The key packs x into the high 32 bits and y as an unsigned low 32 bits, so negative
            // y does not spill into x. For example, x=1 and y=-1 gives 0x1_FFFFFFFF.
            return ((long)x << 32) | (uint)y;
        }

        static string CurStageID()
        {
            return Game.theOne.curStage.baseData.stageID;
        }

        /// <summary>
        /// Creates and registers an empty set the first time a stage ID is seen, so callers never
        /// get null.
        /// </summary>
        HashSet<long> getExplored(string stageID)
        {
            HashSet<long> v;
            if (!dExplored.TryGetValue(stageID, out v))
            {
                v = new HashSet<long>();
                dExplored.Add(stageID, v);
            }
            return v;
        }

        // 主角所在的格子與周圍八格解開; bForce 時連地圖上的顯示也馬上更新
        public void updateHeroMask(bool bForce)
        {
            Hero h = Game.theOne.curStage.getMainObj() as Hero;
            if (h == null)
                return;
            HashSet<long> v = getExplored(CurStageID());
            // Floor rather than truncation keeps negative positions in the correct cell. For
            // example, x = -3 gives floor(-0.3) = -1, not 0.
            int cx = (int)System.Math.Floor(h.pos.x / CELL_SIZE);
            int cy = (int)System.Math.Floor(h.pos.y / CELL_SIZE);
            bool bNew = false;
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    bNew |= v.Add(CellKey(cx + dx, cy + dy));
            if ((bNew || bForce) && bSelfShow)
                update();
        }

        public void showSecretArea(string areaName, bool bShow)
        {
            if (bShow)
                vSecretArea.Add(areaName);
            else
                vSecretArea.Remove(areaName);
            SubUI.FindChild(goMap, areaName).SetActive(bShow);
        }

        public void open(Hero _hero, bool _bReturnSideMenu)
        {
            hero = _hero;
            bReturnSideMenu = _bReturnSideMenu;
            updateHeroMask(false);
            // The view is centred on the hero in map units. update then offsets the map by
            // -viewPos, which puts the hero at the window's origin.
            viewPos = new Vector3(hero.pos.x / CELL_SIZE, hero.pos.y / CELL_SIZE, 0);
            show(true);
            update();
        }

        void update()
        {
            tmStageName.text = TextTrans.Find(CurStageID());
            // This shows the count of explored cells for the current stage, not a percentage.
            tmExplored.text = getExplored(CurStageID()).Count.ToString();
            goHeroMark.transform.localPosition = new Vector3(hero.pos.x / CELL_SIZE, hero.pos.y / CELL_SIZE, 0);
            goMap.transform.localPosition = -viewPos;
        }

        void doClose()
        {
            show(false);
            hero.showExtUI(true);
            if (bReturnSideMenu)
                GameUI.theOne.openSideMenuWnd();
            else
                GameUI.theOne.showDefaultWnd(true);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || hero == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                // The close is delayed until the key is released, and beginWaitKeyNotPress then
                // calls doClose.
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            float radian = 0;
            if (keyMan.getMoveDir(ref radian))
            {
                float d = SCROLL_SPEED * info.timePass;
                // radian comes from getMoveDir. The view moves SCROLL_SPEED * timePass cells along
                // that angle and the map is redrawn.
                viewPos += new Vector3(Mathf.Cos(radian) * d, Mathf.Sin(radian) * d, 0);
                update();
            }
        }

        /// <summary>
        /// The format is a version byte (0), the stage count, then for each stage its ID, cell
        /// count and keys, then the secret area count and names. read must consume the fields in
        /// exactly this order.
        /// </summary>
        public void write(BinWriter io)
        {
            byte ver = 0;
            io.write(ver);
            io.write(dExplored.Count);
            foreach (KeyValuePair<string, HashSet<long>> kv in dExplored)
            {
                io.write(kv.Key);
                io.write(kv.Value.Count);
                foreach (long key in kv.Value)
                    io.write(key);
            }
            io.write(vSecretArea.Count);
            foreach (string areaName in vSecretArea)
                io.write(areaName);
        }

        public void read(BinReader io)
        {
            // The version byte is read only to skip it, and its value is not checked.
            io.readByte();
            dExplored.Clear();
            int stageCount = io.readInt();
            for (int i = 0; i < stageCount; i++)
            {
                // getExplored merges the cells into any set that already exists for a repeated
                // stage ID, because dExplored was cleared just before.
                HashSet<long> v = getExplored(io.readString());
                int count = io.readInt();
                for (int c = 0; c < count; c++)
                {
                    long key;
                    io.read(out key);
                    v.Add(key);
                }
            }
            // Areas shown from the current state are hidden before the set is cleared. Otherwise
            // their objects would stay active when the loaded data does not list them.
            foreach (string areaName in vSecretArea)
                SubUI.FindChild(goMap, areaName).SetActive(false);
            vSecretArea.Clear();
            int areaCount = io.readInt();
            for (int i = 0; i < areaCount; i++)
                showSecretArea(io.readString(), true);
        }
    }
}
