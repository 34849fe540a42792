/*
 * Writes values through Talribex.IO's BinWriter to temp files, resources, saves and OneIO, then
 * reads them back with BinReader in the same order and compares them. Each writer is released
 * before a reader is opened on its file. Also covers BIT flag sets, including saving and loading
 * them. TypeMan's id-to-type registry is checked with createObj and with writeObj followed by
 * readObj.
 */
using System;
using System.IO;
using System.Linq;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;
using Xunit;
using TFile = Talribex.IO.File;

namespace Night.Tests
{
    // What the game writes through Talribex.IO it reads back the same: saves, tables, actions, script commands.
    public class BinIOTests
    {
        /// <summary>
        /// Each call gives a new folder name under the temp path without creating it, so
        /// OpenWriteSystemPath is relied on to make the folder; the tsv test, which writes through
        /// System.IO, creates it itself.
        /// </summary>
        static string tempPath(string name)
        {
            return Path.Combine(Path.GetTempPath(), "night-binio-" + Guid.NewGuid().ToString("N"), name);
        }

        [Fact]
        public void everyKindOfValueComesBackInOrder()
        {
            string path = tempPath("all.bin");
            Guid guid = Guid.NewGuid();
            BinWriter w = TFile.OpenWriteSystemPath(path);
            w.write((byte)200);
            w.write(true);
            w.write((short)-1234);
            w.write(-123456789);
            w.write(1234567890123L);
            w.write(3.25f);
            w.write("夜 night");
            // Writing a null string is allowed, and it reads back as an empty string.
            w.write((string)null);
            w.write(new Color(0.1f, 0.2f, 0.3f, 0.4f));
            w.write(guid);
            w.write(new byte[] { 1, 2, 3 });
            new Point(1.5f, -2.5f).write(w);
            // writeBasicType keeps the kind of value: readBasicType returns object, and
            // Assert.Equal with a boxed 7 passes only if an int comes back, not some other number
            // type.
            w.writeBasicType(7);
            w.writeBasicType(0.5f);
            w.writeBasicType("字串");
            w.release();

            // Reads go in the exact order of the writes, since each read takes the next bytes from
            // the current position.
            BinReader r = TFile.OpenReadSystemPath(path);
            byte b; bool flag; short s; int i; long l; float f; string str, empty; Color c; Guid g; byte[] bytes;
            r.read(out b);
            r.read(out flag);
            r.read(out s);
            r.read(out i);
            r.read(out l);
            r.read(out f);
            r.read(out str);
            r.read(out empty);
            r.read(out c);
            r.read(out g);
            r.read(out bytes);
            Point p = new Point();
            p.read(r);
            object bi = r.readBasicType(), bf = r.readBasicType(), bs = r.readBasicType();
            r.release();

            Assert.Equal((byte)200, b);
            Assert.True(flag);
            Assert.Equal((short)-1234, s);
            Assert.Equal(-123456789, i);
            Assert.Equal(1234567890123L, l);
            Assert.Equal(3.25f, f);
            Assert.Equal("夜 night", str);
            Assert.Equal("", empty);
            Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), c);
            Assert.Equal(guid, g);
            Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
            Assert.Equal(1.5f, p.x);
            Assert.Equal(-2.5f, p.y);
            Assert.Equal(7, bi);
            Assert.Equal(0.5f, bf);
            Assert.Equal("字串", bs);
        }

        [Fact]
        public void shortcutReadsMatchTheOutReads()
        {
            string path = tempPath("short.bin");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            w.write((byte)9);
            w.write(false);
            w.write((short)300);
            w.write(70000);
            w.write(-0.75f);
            w.write("name");
            w.release();

            BinReader r = TFile.OpenReadSystemPath(path);
            // Each shortcut returns what the matching out read gives for the same bytes.
            Assert.Equal((byte)9, r.readByte());
            Assert.False(r.readBool());
            Assert.Equal((short)300, r.readShort());
            Assert.Equal(70000, r.readInt());
            Assert.Equal(-0.75f, r.readFloat());
            Assert.Equal("name", r.readString());
            r.release();
        }

        [Fact]
        public void seekBackPatchesAnEarlierValue()
        {
            // as ComponentRWMan writes its table position after the elements
            string path = tempPath("seek.bin");
            BinWriter w = TFile.OpenWriteSystemPath(path);
            w.write((byte)0);
            // slot is where a placeholder int is written next; it is filled in once the table's
            // position is known.
            int slot = w.getCurPos();
            w.write(0);
            w.write("element");
            int tablePos = w.getCurPos();
            w.write((short)5);
            int end = w.getCurPos();
            // Seeking to slot overwrites the placeholder with tablePos; without the seek to end,
            // the last byte would land right after the patched int, inside the string.
            w.seek(slot);
            w.write(tablePos);
            w.seek(end);
            w.write((byte)1);
            w.release();

            BinReader r = TFile.OpenReadSystemPath(path);
            r.readByte();
            // The reader follows the stored position straight to the table, skipping the string.
            r.seek(r.readInt());
            Assert.Equal((short)5, r.readShort());
            Assert.Equal((byte)1, r.readByte());
            r.release();
        }

        [Fact]
        public void readAllStringIsTheRestAsTextWithoutBom()
        {
            string path = tempPath("table.tsv");
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file begins with the three UTF-8 byte order mark bytes, followed by the text.
            System.IO.File.WriteAllBytes(path, new byte[] { 0xEF, 0xBB, 0xBF }.Concat(System.Text.Encoding.UTF8.GetBytes("id\tname\n1\t劍\n")).ToArray());

            BinReader r = TFile.OpenReadSystemPath(path);
            Assert.Equal("id\tname\n1\t劍\n", r.readAllString());
            r.release();
            // A second release on the same reader is allowed and does not throw.
            r.release();
        }

        [Fact]
        public void missingFilesOpenAsNull()
        {
            // A missing resource and a missing system file both give null rather than a reader.
            Assert.Null(TFile.OpenReadResource("NoSuchFolder/no_such_table_" + Guid.NewGuid().ToString("N")));
            Assert.Null(TFile.OpenReadSystemPath(tempPath("none.bin")));
        }

        [Fact]
        public void aResourceWrittenByTheEditorIsReadBackFromAssetsResources()
        {
            // written where Resources.Load looks (Application.dataPath/Resources), in a folder of its own, removed after
            string folder = "BinIOTests_" + Guid.NewGuid().ToString("N");
            // The folder name is unique to each run, and finally deletes the folder even when an
            // assert fails.
            try
            {
                BinWriter w = TFile.OpenWriteResource(folder + "/teleport_table");
                w.write((byte)0);
                w.write((short)2);
                w.write("Stage01");
                w.release();
                TFile.RefreshUnityProject();

                BinReader r = TFile.OpenReadResource(folder + "/teleport_table");
                Assert.NotNull(r);
                Assert.Equal((byte)0, r.readByte());
                Assert.Equal((short)2, r.readShort());
                Assert.Equal("Stage01", r.readString());
                r.release();
            }
            finally
            {
                System.IO.Directory.Delete(Application.dataPath + "/Resources/" + folder, true);
            }
        }

        [Fact]
        public void aSaveGoesUnderPersistentDataPath()
        {
            string name = "binio_" + Guid.NewGuid().ToString("N") + ".cfg";
            BinWriter w = TFile.OpenWriteSave(name);
            w.write((short)25);
            w.release();

            // The save's name is joined to persistentDataPath as it is, and the file is deleted at
            // the end so runs do not pile up.
            string onDisk = Path.Combine(Application.persistentDataPath, name);
            Assert.True(System.IO.File.Exists(onDisk));
            BinReader r = TFile.OpenReadSave(name);
            Assert.Equal((short)25, r.readShort());
            r.release();
            System.IO.File.Delete(onDisk);
        }

        [Fact]
        public void oneIOKeepsItsFilesAcrossAWriteAndARead()
        {
            OneIO io = new OneIO();
            // OneIO hands out writers and readers by name; copySaveFilePrefixName duplicates the
            // file under the second prefix, and realWriteFile(true) stores the files where a new
            // OneIO finds them.
            BinWriter w = io.openWriteFile("slot0_game.sav");
            w.write(42);
            w.write("hero");
            w.release();
            io.copySaveFilePrefixName("slot0_", "slot1_");
            io.realWriteFile(true);

            OneIO again = new OneIO();
            // A fresh instance loads the stored files through doFileReady before openReadFile is
            // called.
            again.doFileReady();
            BinReader r = again.openReadFile("slot1_game.sav");
            Assert.Equal(42, r.readInt());
            Assert.Equal("hero", r.readString());
            r.release();
        }

        // 前綴帶資料夾時, 複製的存檔留在同一個資料夾, 檔名只換前綴
        [Fact]
        public void oneIOCopiesASaveWhosePrefixHoldsAFolder()
        {
            OneIO io = new OneIO();
            BinWriter w = io.openWriteFile("save/slot0_game.sav");
            w.write(42);
            w.release();
            // The copy can be read from the same instance at once, with no realWriteFile call.
            io.copySaveFilePrefixName("save/slot0_", "save/slot1_");

            BinReader r = io.openReadFile("save/slot1_game.sav");
            Assert.NotNull(r);
            Assert.Equal(42, r.readInt());
            r.release();
        }
    }

    // BIT: the flag set of StageObj, KeyMan, AIInfo, Action...
    public class BITTests
    {
        /// <summary>
        /// Bit 0 and bit 4, values 1 and 16, so that changing one flag can be seen to leave the
        /// other alone.
        /// </summary>
        const int A = 1 << 0;
        const int B = 1 << 4;

        [Fact]
        public void copySetsAndClearsOneFlagOnly()
        {
            BIT bit = new BIT();
            // copy(flag, value) sets the flag on true and clears it on false; B stays set after A
            // is cleared.
            bit.copy(A, true);
            bit.copy(B, true);
            bit.copy(A, false);
            Assert.False(bit.check(A));
            Assert.True(bit.check(B));
        }

        [Fact]
        public void orAddsClearFlagRemovesClearAllEmpties()
        {
            BIT bit = new BIT();
            bit.or(A);
            bit.or(B);
            bit.clear(B);
            Assert.True(bit.check(A));
            Assert.False(bit.check(B));
            // clear with no argument empties every flag, whereas clear(B) took only B.
            bit.clear();
            Assert.False(bit.check(A));
        }

        [Fact]
        public void assignmentCopiesTheFlags()
        {
            // PhysicObj backs up and restores its bit by assignment
            BIT bit = new BIT();
            bit.or(A);
            // backup keeps A after bit is cleared, so assigning a BIT copies its flags rather than
            // sharing them.
            BIT backup = bit;
            bit.clear();
            Assert.True(backup.check(A));
        }

        [Fact]
        public void flagsComeBackFromAFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "night-bit-" + Guid.NewGuid().ToString("N") + ".bin");
            BIT bit = new BIT();
            bit.or(B);
            BinWriter w = Talribex.IO.File.OpenWriteSystemPath(path);
            // BIT.write and BIT.read mirror each other on the open writer and reader.
            bit.write(w);
            w.release();

            BIT read = new BIT();
            BinReader r = Talribex.IO.File.OpenReadSystemPath(path);
            read.read(r);
            r.release();
            Assert.True(read.check(B));
            Assert.False(read.check(A));
        }

        [Fact]
        public void collideIndexesAreTheOldNumbers()
        {
            // monsters used selfCollideBit = 2 (fliers 8), targetCollideBit = 5, queryPassiveOverlap(4)
            Assert.Equal(2, BIT.IDX.MONSTER);
            Assert.Equal(8, BIT.IDX.MONSTER_FLY);
            // With OVERLAP_ACTIVE at 4, an OR of 5 means OVERLAP_INTERACTIVE holds the 1 bit.
            Assert.Equal(5, BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE);
            Assert.Equal(4, BIT.IDX.OVERLAP_ACTIVE);
        }
    }

    // TypeMan: the type registry of ActEvent.TYPE_MAN, Action.TYPE_MAN, ScriptCmd.typeMan, Stage.typeMan
    public class TypeManTests
    {
        /// <summary>
        /// Each type saves one field, with write and read kept as mirrors so that readObj can
        /// rebuild it.
        /// </summary>
        class Cmd1 : ReadWrite
        {
            public int value;
            public void write(BinWriter io) { io.write(value); }
            public void read(BinReader io) { io.read(out value); }
        }

        class Cmd2 : ReadWrite
        {
            public string text = "";
            public void write(BinWriter io) { io.write(text); }
            public void read(BinReader io) { io.read(out text); }
        }

        static TypeMan make()
        {
            TypeMan tm = new TypeMan();
            // Ids are registered out of order, 3 before 1, so the tests can tell id order from
            // registration order.
            tm.registerType(typeof(Cmd1), 3, "one");
            tm.registerType(typeof(Cmd2), 1, "two");
            return tm;
        }

        [Fact]
        public void createObjMakesTheTypeOfTheId()
        {
            TypeMan tm = make();
            Assert.IsType<Cmd1>(tm.createObj(3));
            Assert.IsType<Cmd2>(tm.createObj(1));
            // Id 2 lies between the registered ids but has no type, so createObj gives null.
            Assert.Null(tm.createObj(2));
        }

        [Fact]
        public void namesAndOffsetsFollowTheRegistrationOrder()
        {
            TypeMan tm = make();
            Assert.Equal(new[] { "one", "two" }, tm.vTypeNames);
            // Offsets index registration order: offset 1 is the second registered type, "two",
            // whose id is 1.
            Assert.IsType<Cmd2>(tm.createObjOffset(1));
        }

        [Fact]
        public void findGivesTheIdOfAnObjectAndTheNameOfAnId()
        {
            TypeMan tm = make();
            Assert.Equal(1, tm.findTypeID(new Cmd2()));
            // An object of an unregistered type gives -1, and an unknown id gives a null name.
            Assert.Equal(-1, tm.findTypeID("not registered"));
            Assert.Equal("one", tm.findTypeName(3));
            Assert.Null(tm.findTypeName(9));
        }

        [Fact]
        public void registeringAnIdAgainReplacesItsType()
        {
            // Night's Action takes the place of the engine's under the same id
            TypeMan tm = make();
            // Id 3 keeps its place as the first entry, now with Cmd2 and the new name.
            tm.registerType(typeof(Cmd2), 3, "one again");
            Assert.IsType<Cmd2>(tm.createObj(3));
            Assert.Equal(new[] { "one again", "two" }, tm.vTypeNames);
        }

        [Fact]
        public void writeObjThenReadObjRebuildsTheObjects()
        {
            TypeMan tm = make();
            string path = Path.Combine(Path.GetTempPath(), "night-typeman-" + Guid.NewGuid().ToString("N") + ".bin");
            BinWriter w = Talribex.IO.File.OpenWriteSystemPath(path);
            // writeObj stores what readObj needs to pick the type, followed by the object's own
            // fields, so both objects come back in write order with their values.
            tm.writeObj(new Cmd2 { text = "if" }, w);
            tm.writeObj(new Cmd1 { value = 12 }, w);
            w.release();

            BinReader r = Talribex.IO.File.OpenReadSystemPath(path);
            Cmd2 first = (Cmd2)tm.readObj(r);
            Cmd1 second = (Cmd1)tm.readObj(r);
            r.release();
            Assert.Equal("if", first.text);
            Assert.Equal(12, second.value);
        }
    }
}
