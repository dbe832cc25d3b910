/*
 * These tests cover TonePlayer. One test plays a tone in a separate Mono C# shell process and
 * checks that it exits normally. The other reads TonePlayer's private static stream fields by
 * reflection to check that the dit stream is built once and reused, and that the dash gets its own
 * stream.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;
using ZalleDor;

namespace ZalleDor.Tests
{
    public class ToneTests
    {
        [Fact]
        public void PlayToneWithoutWaitingLeavesTheProcessRunning()
        {
            TonePlayer.PlayTone(700, 50, 16383, true);

            // The test host outlives an exception on another thread, so Mono's C# shell makes the
            // call in a process of its own.
            ProcessStartInfo info = new ProcessStartInfo("csharp", "\"-r:" + typeof(TonePlayer).Assembly.Location
                + "\" -e \"ZalleDor.TonePlayer.PlayTone(700, 50); System.Threading.Thread.Sleep(500);\"");
            info.UseShellExecute = false;
            using (Process p = Process.Start(info))
            {
                p.WaitForExit();
                // An exit code of 0 means the child process ran to the end of its sleep without
                // failing.
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void DitAndDashAreBuiltOnceThenReused()
        {
            // The field is found by its private name, so renaming mStrmDit breaks this test.
            FieldInfo ditField = typeof(TonePlayer).GetField("mStrmDit", BindingFlags.NonPublic | BindingFlags.Static);
            TonePlayer.CreateDit(700, 100, 16383, true);
            MemoryStream dit = (MemoryStream)ditField.GetValue(null);
            long length = dit.Length;
            Assert.True(TonePlayer.DitCreated);
            Assert.True(TonePlayer.DitDelay >= -100);

            // A second call with a different frequency and length keeps the same stream object at
            // the same length, so the first dit is reused rather than rebuilt.
            TonePlayer.CreateDit(500, 300);
            Assert.Same(dit, ditField.GetValue(null));
            Assert.Equal(length, dit.Length);

            TonePlayer.CreateDash(700, 300, 16383, true);
            Assert.True(TonePlayer.DashCreated);
            Assert.True(TonePlayer.DashDelay >= -300);
            Assert.NotSame(dit, typeof(TonePlayer).GetField("mStrmDash", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            Thread.Sleep(500);
        }
    }
}
