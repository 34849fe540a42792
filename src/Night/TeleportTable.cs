/*
 * Holds the teleport destinations: one cell per save point in a stage, each with an enabled flag.
 * The table has an editor GUI for editing, sorting and saving, is read from and written to a
 * binary resource, and copies only the enabled flags back from a save game. TeleportCell sets the
 * binary format for each entry. TeleportTable writes the same list both to the resource and to
 * save data. theOne points to the last table constructed.
 */
using System.Collections.Generic;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.SideScroller;

namespace Night
{
    /// <summary>
    /// One teleport target. Its stage ID and its guid together identify it when flags are read back
    /// from a save.
    /// </summary>
    public class TeleportCell
    {
        /// <summary>
        /// Enabled flag. Only enabled cells are listed as destinations, unless Hero.bAllTeleport is
        /// set.
        /// </summary>
        public bool bWork = false;
        public string stageID = "";
        /// <summary>
        /// Sort key used by the editor's sort button. It stays -1 when read from data below version
        /// 2.
        /// </summary>
        public int order = -1;
        public string savePointName = "";
        public string info = "";
        public Point posInStage = new Point();
        /// <summary>
        /// A new cell gets a random guid. read replaces it only for version 3 data.
        /// </summary>
        public System.Guid guid = System.Guid.NewGuid();
        public TeleportCell()
        {

        }
        public TeleportCell(BinReader io)
        {
            read(io);
        }
        public void makeGUI()
        {
            ED_GUI.BeginHorizontal();
            bWork = ED_GUI.Toggle(bWork, 50);
            stageID = ED_GUI.TextField(stageID, 100);
            order = ED_GUI.IntField(order, 50);
            savePointName = ED_GUI.TextField(savePointName, 60);
            info = ED_GUI.TextField(info, 120);
            posInStage.x = ED_GUI.FloatField(posInStage.x, 40);
            posInStage.y = ED_GUI.FloatField(posInStage.y, 40);
            ED_GUI.LabelField(guid.ToString(), 200);

            ED_GUI.EndHorizontal();
        }
        /// <summary>
        /// Writes version 3 with its fields in a fixed order, which read must follow. The guid is
        /// written as a string.
        /// </summary>
        public void write(BinWriter io)
        {
            byte version = 3;
            io.write(version);
            io.write(stageID);
            io.write(savePointName);
            io.write(info);
            io.write(bWork);
            posInStage.write(io);
            io.write(order);
            io.write(guid.ToString());
        }
        /// <summary>
        /// Fields added in later versions are read only when the stored version includes them. For
        /// example, a version 1 entry gets its position but keeps order -1 and a new random guid.
        /// </summary>
        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);

            io.read(out stageID);
            io.read(out savePointName);
            io.read(out info);
            io.read(out bWork);
            if (version >= 1)
                posInStage.read(io);
            if (version >= 2)
                io.read(out order);

            if (version >= 3)
                guid = new System.Guid(io.readString());
        }
    }
    /// <summary>
    /// The list of teleport cells, with queries, bulk resets and persistence. The editor GUI
    /// changes it in place.
    /// </summary>
    public class TeleportTable
    {
        public static TeleportTable theOne;
        public List<TeleportCell> vTeleportCell = new List<TeleportCell>();
        
        /// <summary>
        /// Registers itself as theOne and adds three test cells, all disabled. readTable replaces
        /// them when the resource exists.
        /// </summary>
        public TeleportTable()
        {
            theOne = this;
            TeleportCell tc = new TeleportCell();
            tc.stageID = "TestRoom";
            tc.savePointName = "A";
            tc.info = "TestRoom_A";
            vTeleportCell.Add(tc);

            tc = new TeleportCell();
            tc.stageID = "TestRoom";
            tc.savePointName = "B";
            tc.info = "TestRoom_B";
            vTeleportCell.Add(tc);

            tc = new TeleportCell();
            tc.stageID = "TestEnemy";
            tc.savePointName = "A";
            tc.info = "TestEnemy_A";
            vTeleportCell.Add(tc);
        }
        /// <summary>
        /// Clears vTC, then adds the enabled cells in table order.
        /// </summary>
        public void getEnableTeleportCells(List<TeleportCell> vTC)
        {
            vTC.Clear();
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                if (vTeleportCell[x].bWork)
                    vTC.Add(vTeleportCell[x]);
            }
        }
        /// <summary>
        /// Returns the first cell with this stageID, or null. Other save points in the same stage
        /// are never returned.
        /// </summary>
        public TeleportCell getTeleportCell(string stageID)
        {
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                if (vTeleportCell[x].stageID == stageID)
                    return vTeleportCell[x];
            }
            return null;
        }
        /// <summary>
        /// Disables every cell.
        /// </summary>
        public void toChapter2()
        {
            
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                vTeleportCell[x].bWork = false;
            }
        }

        public void toNewGame()
        {
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                vTeleportCell[x].bWork = false;
            }
        }
        /// <summary>
        /// Enables the first cell that matches both stage and save point name. With no match,
        /// nothing changes.
        /// </summary>
        public void setWork(string stageID, string savePointName)
        {
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                if (vTeleportCell[x].stageID == stageID
                    && vTeleportCell[x].savePointName == savePointName
                    )
                {
                    vTeleportCell[x].bWork = true;
                    return;
                }
            }
        }
        
        /// <summary>
        /// Clears vTPCell, then adds the enabled cells. When Hero.bAllTeleport is set, it adds
        /// every cell.
        /// </summary>
        public void getWorkTeleportCell(string stageID, string savePointName, List<TeleportCell> vTPCell)
        {
            vTPCell.Clear();

            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                if (vTeleportCell[x].bWork || Hero.bAllTeleport)
                    vTPCell.Add(vTeleportCell[x]);                
            }
        }
        public void makeGUI()
        {
            ED_GUI.BeginHorizontal();
            if( ED_GUI.Button("儲存", 80))
            {
                writeTable();
            }
            if (ED_GUI.Button("新增", 80))
            {
                vTeleportCell.Add(new TeleportCell());
            }
            if (ED_GUI.Button("排序", 80))
            {
                // An exchange sort that puts order values in rising order. For orders [3,1,2], x=0
                // swaps to [1,3,2], then x=1 swaps to [1,2,3]. Cells with equal order may swap
                // places.
                for (int x = 0; x < vTeleportCell.Count - 1; x++)
                {
                    for( int y = x+1; y < vTeleportCell.Count; y++)
                    {
                        if( vTeleportCell[y].order < vTeleportCell[x].order)
                        {
                            TeleportCell tc = vTeleportCell[y];
                            vTeleportCell[y] = vTeleportCell[x];
                            vTeleportCell[x] = tc;
                        }
                    }
                }
            }
            ED_GUI.EndHorizontal();
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                vTeleportCell[x].makeGUI();
            }


        }
        /// <summary>
        /// Writes the header version byte, a short count and each cell, then releases the writer
        /// and refreshes the Unity project so the changed resource is picked up. Nothing happens if
        /// the file cannot be opened.
        /// </summary>
        public void writeTable()
        {
            BinWriter io = File.OpenWriteResource("Config/teleport_table");
            if (io != null)
            {
                byte version = 0;
                io.write(version);
                // The count is stored as a short, which caps the table at 32767 cells.
                io.write((short)vTeleportCell.Count);
                for (int x = 0; x < vTeleportCell.Count; x++)
                {
                    vTeleportCell[x].write(io);
                }
                io.release();
                File.RefreshUnityProject();
            }
        }
        /// <summary>
        /// Reads the layout that writeTable produces. If the resource cannot be opened, the current
        /// cells, such as the test cells from the constructor, stay.
        /// </summary>
        public void readTable()
        {
            BinReader io = File.OpenReadResource("Config/teleport_table");
            if (io != null)
            {
                byte version = 0;
                io.read(out version);
                short count = 0;
                io.read(out count);
                // The list is cleared only after the header is read, so the new cells replace the
                // old ones instead of being added to them.
                vTeleportCell.Clear();
                for (; count > 0; count--)
                {
                    vTeleportCell.Add(new TeleportCell(io));
                }
                io.release();
            }
        }

        /// <summary>
        /// Writes every cell in the same layout as writeTable, though the later read uses only
        /// their enabled flags.
        /// </summary>
        public void writeSave(BinWriter io)
        {
            byte version = 0;
            io.write(version);
            io.write((short)vTeleportCell.Count);
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                vTeleportCell[x].write(io);
            }
        }
        /// <summary>
        /// Reads the saved cells into a temporary list. The table's own cells keep their positions,
        /// names and order. Only bWork is taken from the save.
        /// </summary>
        public void readSave(BinReader io)
        {
            byte version = 0;
            io.read(out version);
            List<TeleportCell> vSaveTPCell = new List<TeleportCell>();
            
            short count = 0;
            io.read(out count);
            for( ; count >0;count--)
            {
                vSaveTPCell.Add(new TeleportCell(io));
            }
            // Every cell is disabled first, so a table cell missing from the save stays disabled,
            // and saved cells not found in the table are ignored.
            for (int x = 0; x < vTeleportCell.Count; x++)
            {
                vTeleportCell[x].bWork = false;
                for (int y = 0; y < vSaveTPCell.Count; y++)
                {
                    // A cell matches only when both stageID and guid are equal. A table cell that
                    // got a new guid, because its table data is below version 3, never takes a
                    // saved flag.
                    if (vSaveTPCell[y].stageID == vTeleportCell[x].stageID &&
                        vSaveTPCell[y].guid == vTeleportCell[x].guid)
                    {
                        vTeleportCell[x].bWork = vSaveTPCell[y].bWork;
                        break;
                    }
                }
            }
        }
    }
}
