// 共用的記錄函數
public static class Def
{
    /// <summary>
    /// Sends the message to UnityEngine.Debug.Log at plain log level.
    /// </summary>
    public static void LOG_WARNING(string message)
    {
        UnityEngine.Debug.Log(message);
    }
}
