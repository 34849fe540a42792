namespace Talribex.IO
{
    // 可寫入 / 讀回的物件 (TypeMan 依型別編號建立後讀回)
    public interface ReadWrite
    {
        void write(BinWriter io);
        void read(BinReader io);
    }
}
