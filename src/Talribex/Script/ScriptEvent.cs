/*
 * A named script event: a list of command nodes linked into a graph, with one entry command and
 * one command currently running. Editor code adds, links, duplicates and deletes nodes and keeps
 * firstCmd at the head of the chain. At run time, begin or beginCmd sets the current command and
 * calls its preWork, and work forwards to that command. On disk, links are stored as list offsets,
 * so the list order must match between write and read.
 */
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Talribex.Script
{
    public class ScriptEvent
    {
        public string name = "?";

        private ScriptCmd firstCmd;
        private ScriptCmd curCmd;
        private List<ScriptCmd> vScriptCmd = new List<ScriptCmd>();
        /// <summary>
        /// True while a command is running; calling begin or beginCmd with no command ends the run.
        /// </summary>
        public bool bInScript { get { return curCmd != null; } }

        public void setFirstCmd(ScriptCmd cmd)
        {
            firstCmd = cmd;
        }

        /// <summary>
        /// Returns the first command in list order whose external link the point hits;
        /// extLinkOffset is passed through to each command's test.
        /// </summary>
        public virtual ScriptCmd getClickExtLink(Point mousePos, ref int extLinkOffset)
        {
            foreach (ScriptCmd sc in vScriptCmd)
            {
                if (sc.isClickExtLink(mousePos, ref extLinkOffset))
                {
                    return sc;
                }
            }
            return null;
        }
        /// <summary>
        /// Deep-copies a command by writing it through the type manager to a temporary file and
        /// reading it back. It then places the copy at mousePos and adds it to the list. Returns
        /// null when the file cannot be read or the object read back is not a command.
        /// </summary>
        public ScriptCmd duplicateCmd(ScriptCmd oriCmd, Point mousePos)
        {
            string temp = "tmp_script_cmd.sc";
            BinWriter bwOut = Talribex.IO.File.OpenWriteDownload(temp);
            if (bwOut != null)
            {
                ScriptCmd.typeMan.writeObj(oriCmd, bwOut);
                bwOut.release();
            }
            BinReader bwIn = Talribex.IO.File.OpenReadDownload(temp);
            if (bwIn != null)
            {
                ScriptCmd newCmd = ScriptCmd.typeMan.readObj(bwIn) as ScriptCmd;
                if (newCmd != null)
                {
                    newCmd.topCenter = mousePos;
                    vScriptCmd.Add(newCmd);
                }
                bwIn.release();
                return newCmd;
            }
            return null;
        }
        public ScriptCmd getClickCmd(Point mousePos)
        {
            return getClickCmd(mousePos.x, mousePos.y);
        }
        /// <summary>
        /// Compares commands by reference and returns -1 when the command is not in the list; write
        /// stores that value as no entry command.
        /// </summary>
        public short getOffsetOfCmd(ScriptCmd cmd)
        {
            int num = vScriptCmd.Count;
            for (int i = 0; i < num; i++)
            {
                if (vScriptCmd[i] == cmd)
                {
                    return (short)i;
                }
            }
            return -1;
        }
        public ScriptCmd getCmdOffset(int offset)
        {
            if (offset < 0) return null;
            if (offset >= vScriptCmd.Count) return null;
            return vScriptCmd[offset];
        }
        public ScriptCmd getClickCmd(float x, float y)
        {
            foreach (ScriptCmd sc in vScriptCmd)
            {
                if (sc.isClick(x, y))
                {
                    return sc;
                }
            }
            return null;
        }
        public CmdCase addSwitchCase(CmdSwitch cmdSwitch)
        {
            CmdCase newCase = cmdSwitch.addCase();
            vScriptCmd.Add(newCase);
            return newCase;
        }
        /// <summary>
        /// Linking a command in front of the current entry makes that command the new entry, so
        /// firstCmd stays at the head of the chain.
        /// </summary>
        public void linkNextCmd(ScriptCmd cmd, ScriptCmd linkToCmd)
        {
            if (linkToCmd != null)
            {
                cmd.linkNextCmd(linkToCmd);
                if (linkToCmd == firstCmd)
                {
                    firstCmd = cmd;
                }
            }
            else
            {
                cmd.linkNextCmd(null);
            }
        }
        public void linkExtCmd(ScriptCmd cmd, ScriptCmd linkToCmd, int extOffset)
        {
            if (linkToCmd != null)
            {
                cmd.linkExtCmd(linkToCmd, extOffset);
                if (linkToCmd == firstCmd)
                {
                    firstCmd = cmd;
                }
            }
            else
            {
                cmd.linkExtCmd(null, extOffset);
            }
        }
        public void addCmd(ScriptCmd cmd)
        {
            if (firstCmd == null)
            {
                firstCmd = cmd;
            }
            vScriptCmd.Add(cmd);
        }
        /// <summary>
        /// When the entry command is deleted, its next command becomes the entry; for an if command
        /// with no next command, its else branch is used. The remaining commands are notified
        /// through onDelCmd so they can drop their links to it.
        /// </summary>
        public void delCmd(ScriptCmd cmd)
        {
            if (cmd == null) return;

            if (cmd == firstCmd)
            {
                if (firstCmd is CmdIf)
                {
                    firstCmd = firstCmd.getNextCmd();
                    if (firstCmd == null)
                    {
                        firstCmd = ((CmdIf)cmd).getElseCmd();
                    }
                }
                else
                {
                    firstCmd = firstCmd.getNextCmd();
                }
            }
            cmd.release();
            vScriptCmd.Remove(cmd);
            foreach (ScriptCmd sc in vScriptCmd)
            {
                sc.onDelCmd(cmd);
            }
        }
        public void work(VarTable varTable)
        {
            if (curCmd == null) return;
            curCmd.work(this, varTable);
        }
        public void beginCmd(ScriptCmd cmd, VarTable localVT)
        {
            curCmd = cmd;
            if (curCmd == null) return;
            curCmd.preWork(this, localVT);
        }
        public void begin(VarTable localVT)
        {
            curCmd = firstCmd;
            if (curCmd == null) return;
            curCmd.preWork(this, localVT);
        }
        /// <summary>
        /// Version 2 layout is the version byte, the command count as a short, each command (after
        /// makeCmdOffset turns its links into offsets), the name, and then the entry offset.
        /// </summary>
        public void write(BinWriter io)
        {
            byte curVer = 2;
            io.write(curVer);

            //將 cmd 附上 offset
            short numCmd = (short)vScriptCmd.Count;
            io.write(numCmd);
            foreach (ScriptCmd cmd in vScriptCmd)
            {
                cmd.makeCmdOffset(this);
                ScriptCmd.typeMan.writeObj(cmd, io);
            }

            io.write(name);

            //紀錄第一個 cmd 在vec 的 offset
            short firstOffset = -1;
            if (firstCmd != null)
            {
                firstOffset = getOffsetOfCmd(firstCmd);
            }
            io.write(firstOffset);
        }
        /// <summary>
        /// All commands are read before matchLinkCmd runs, so every offset can be resolved to a
        /// command. Version 0 has no name. Versions below 2 have no entry offset, so the first
        /// listed command becomes the entry, and a stored -1 yields no entry.
        /// </summary>
        public void read(BinReader io)
        {
            byte version;
            io.read(out version);

            //將所有 cmd 讀出來
            short numCmd;
            io.read(out numCmd);
            for (int i = 0; i < vScriptCmd.Count; i++)
            {
                vScriptCmd[i].release();
            }
            vScriptCmd.Clear();
            while (numCmd > 0)
            {
                numCmd--;
                ScriptCmd cmd = (ScriptCmd)ScriptCmd.typeMan.readObj(io);
                addCmd(cmd);
            }
            if (version >= (byte)1)
            {
                io.read(out name);
            }
            //修正腳本名稱
            if (name == "初始化")
                name = "進入場景";

            //將 linkTo 的 offset 轉為 cmd 指標
            foreach (ScriptCmd cmd in vScriptCmd)
            {
                cmd.matchLinkCmd(this);
            }

            //設定第一個 cmd 在vec 的指標
            short firstOffset = 0;
            if (version >= (byte)2)
            {
                io.read(out firstOffset);
            }
            firstCmd = getCmdOffset(firstOffset);
        }
        public void drawCanvas(Talribex.Editor.Canvas canvas, ScriptCmd editCmd)
        {
            foreach (ScriptCmd sc in vScriptCmd)
            {
                sc.drawCanvas(canvas, editCmd);
            }

            // 為第一個 cmd 做標記
            if (firstCmd != null)
            {
                // Marks the entry command with a 10 by 10 yellow box drawn 10 units above its top
                // center.
                Point topC = firstCmd.topCenter;
                topC.y -= 10;
                canvas.box(topC, 10, 10, Color.yellow);
            }
        }
    }
}
