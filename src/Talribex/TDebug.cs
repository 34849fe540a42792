/*
 * Logs to the Unity console with a prefix of the milliseconds since a static stopwatch was last
 * reset; LogNew resets the stopwatch first, so its line reads about 0ms.
 */
using System.Diagnostics;

// 追蹤記錄: 每行附上自 ResetTime 起的毫秒數
public static class TDebug
{
    private static Stopwatch watch = Stopwatch.StartNew();

    public static void ResetTime()
    {
        watch.Restart();
    }

    public static void Log(string message, bool bShowTime = true)
    {
        UnityEngine.Debug.Log(bShowTime ? "[" + watch.ElapsedMilliseconds + "ms] " + message : message);
    }

    // 新的一段: 從 0 起算
    public static void LogNew(string message)
    {
        ResetTime();
        Log(message);
    }
}
