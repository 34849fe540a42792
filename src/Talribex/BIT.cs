/*
 * Packs up to 32 flags into one int, and IDX names the collision-group bits. Callers pass masks,
 * so one call can test or change several bits at once. write and read store the raw int through
 * BinWriter and BinReader.
 */
using Talribex.IO;

// 旗標組: 每個旗標是 int 的一個位元
public struct BIT
{
    private int flags;

    // 碰撞群組的位元 (selfCollideBit / targetCollideBit / queryPassiveOverlap)
    public static class IDX
    {
        public const int OVERLAP_INTERACTIVE = 1 << 0;
        public const int MONSTER = 1 << 1;
        public const int OVERLAP_ACTIVE = 1 << 2;
        public const int MONSTER_FLY = 1 << 3;
    }

    public bool check(int flag)
    {
        // True if any bit of the mask is on. For example, check(MONSTER | MONSTER_FLY) with only
        // bit 3 set returns true.
        return (flags & flag) != 0;
    }

    public void copy(int flag, bool bOn)
    {
        if (bOn)
        {
            flags |= flag;
        }
        else
        {
            flags &= ~flag;
        }
    }

    public void or(int flag)
    {
        flags |= flag;
    }

    public void clear(int flag)
    {
        flags &= ~flag;
    }

    public void clear()
    {
        flags = 0;
    }

    public void write(BinWriter io)
    {
        io.write(flags);
    }

    public void read(BinReader io)
    {
        io.read(out flags);
    }
}
