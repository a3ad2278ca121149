/*
 * Appends each timestamped message both to a shared in-memory buffer and to the log file, which
 * AppendAllText creates if it is missing.
 */
using System;
using System.IO;
using System.Text;
using AnimeStartMenu.Classes;

namespace AnimeStartMenu.Debug
{
    /// <summary>
    /// 程序日志：每条带时间，写入内存（错误报告随邮件发送）和日志文件
    /// </summary>
    public static class AsmDebug
    {
        public static readonly StringBuilder LogStringBuilder = new StringBuilder();

        public static void Log(object message)
        {
            var line = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}{2}", DateTime.Now, message, Environment.NewLine);
            LogStringBuilder.Append(line);
            File.AppendAllText(Paths.ThisAppLogFile, line);
        }
    }
}
