namespace Talribex.IO
{
    // 關卡場景上要存檔的元件 (門, 拉桿, 電梯...), 以唯一名稱對應
    public interface ComponentRW
    {
        string getUniqueName();
        void preWrite();
        void afterWrite();
        void write(BinWriter io);
        void read(BinReader io);
    }
}
