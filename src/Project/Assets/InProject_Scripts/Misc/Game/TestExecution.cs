/*
 * Logs the milliseconds since the previous Tick under a label, then restarts the stopwatch. The
 * first call measures from when the class was first used.
 */
using System.Diagnostics;

namespace Game
{
    public static class TestExecution
    {
        private static readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public static void Tick(string label)
        {
            UnityEngine.Debug.Log($"{label}: {_stopwatch.ElapsedMilliseconds} ms");
            _stopwatch.Restart();
        }
    }
}
