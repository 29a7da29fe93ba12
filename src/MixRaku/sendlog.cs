/*
 * Appends one "time,data" line per call to a year-month named log file beside the executable,
 * encoded as Shift_JIS.
 */
using System;
using System.IO;
using System.Text;

namespace MixRaku
{
    public static class SendLog
    {
        public static void WriteLog(string data)
        {
            // 送信ログ
            DateTime now = DateTime.Now;
            // Argument zero is the program path; its folder holds one file per month, named with
            // the year and month.
            string fName = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]) + "\\" + now.ToString("yyyyMM") + ".log";
            // true makes the writer append, so earlier lines in the month's file are kept.
            StreamWriter writer = new StreamWriter(fName, true, Encoding.GetEncoding("shift_jis"));
            writer.WriteLine(now + "," + data);
            writer.Close();
        }

    }
}
