namespace Night
{
    // 存檔的資訊: 一般存檔點存的, 或自動存的 (slot_auto)
    public class SaveGameInfo
    {
        public enum TYPE { NORMAL, AUTO }
    }
}
