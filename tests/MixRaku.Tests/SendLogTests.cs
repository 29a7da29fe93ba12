/*
 * Checks that SendLog.WriteLog appends each call as one Shift_JIS line to a yyyyMM.log beside the
 * running program, holding a parsable time, a comma and the sent text. Only bytes added after the
 * first snapshot are decoded, and the finally block restores the old bytes or deletes the file if
 * it was empty or missing.
 */
using System;
using System.IO;
using System.Text;
using MixRaku;
using Xunit;

namespace MixRaku.Tests
{
    public class SendLogTests
    {
        [Fact]
        public void EachSendIsAppendedAsOneShiftJisLineWithItsTimeFirst()
        {
            string fName = Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), DateTime.Now.ToString("yyyyMM") + ".log");
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            byte[] before = File.Exists(fName) ? File.ReadAllBytes(fName) : new byte[0];
            string[] sends = { "山田太郎,こんにちは", "鈴木花子,お元気ですか" };
            try
            {
                foreach (string send in sends)
                {
                    SendLog.WriteLog(send);
                }

                byte[] after = File.ReadAllBytes(fName);
                string[] lines = sjis.GetString(after, before.Length, after.Length - before.Length).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                // Two lines each ending in a newline split into three parts, the last one empty.
                Assert.Equal(3, lines.Length);
                Assert.Equal("", lines[2]);
                for (int i = 0; i < sends.Length; i++)
                {
                    Assert.EndsWith("," + sends[i], lines[i]);
                    DateTime.Parse(lines[i].Substring(0, lines[i].Length - sends[i].Length - 1));
                }
            }
            finally
            {
                if (before.Length == 0)
                    File.Delete(fName);
                else
                    File.WriteAllBytes(fName, before);
            }
        }
    }
}
