using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace AutoRobot
{
    /// <summary>
    /// 日志类
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// 存储数据
        /// </summary>
        private static Queue<string> PacketQueue;
        // 用于线程之间的通讯等待
        private static AutoResetEvent ate;
        // 消费线程
        private static Thread MessageThread;
        //日志储存地址
        private static string LogPath;
        //停止标记
        private static volatile bool canStop = false;

        /// <summary>
        /// Called lazily from Write on the first message. LogPath is refreshed even when the
        /// consumer thread is already running. One caller at a time, so two first messages on two
        /// threads start one consumer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private static void Start()
        {
            LogPath = GetPath();
            if (MessageThread != null && MessageThread.IsAlive)
            {
                return;
            }

            if (ate == null)
            {
                // Starts signalled, so the first WaitOne returns at once even if nothing has been
                // queued yet.
                ate = new AutoResetEvent(true);
            }

            if (PacketQueue == null)
            {
                PacketQueue = new Queue<string>();
            }
            else
            {
                PacketQueue.Clear();
            }

            // The thread is a background thread, so messages still queued when the process exits
            // are lost.
            MessageThread = new Thread(ConsumePacket)
            {
                IsBackground = true,
            };

            MessageThread.Start();
        }

        /// <summary>
        /// 消费数据
        /// </summary>
        private static void ConsumePacket()
        {
            while (!canStop)
            {
                // AutoResetEvent merges several Set calls into one wake-up. DoWriteLog therefore
                // drains the whole queue, not one item.
                ate.WaitOne();
                if (PacketQueue.Count > 0)
                {
                    DoWriteLog();
                }
            }

            // Runs only after Stop. Anything still queued is dropped, and the flag is reset so a
            // later Start can run again.
            PacketQueue.Clear();
            canStop = false;
        }

        private static void Stop()
        {
            canStop = true;
        }

        /// <summary>
        /// 返回储存地址
        /// </summary>
        /// <returns></returns>
        private static string GetPath()
        {
            var path = new DirectoryInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Parent.FullName + "\\Log";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        private static void DoWriteLog()
        {
            // One file per day, for example Log\20240131.log. The date is taken at write time, not
            // when the message was queued.
            var path = LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd");

            // Holding the queue lock while appending to the file blocks Write callers for the
            // length of the file write.
            lock (PacketQueue)
            {
                try
                {
                    using (var stream = File.AppendText(path + ".log"))
                    {
                        while (PacketQueue.Count > 0)
                        {
                            string message = PacketQueue.Dequeue();
                            stream.WriteLine(message);
                            System.Diagnostics.Debug.WriteLine(message);
                        }
                        stream.Close();
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
            try
            {
                FileInfo fi = new FileInfo(path + ".log");

                // Past 10 MB (10,485,760 bytes) the day's file is renamed with an HHmmss suffix, so
                // the next write starts a fresh file of the same name. A file that is not there or
                // a rename that fails is left for the next write, and the consumer thread goes on.
                if (fi.Length > 1024 * 1024 * 10)//10M
                {
                    File.Move(path + ".log", path + "_" + DateTime.Now.ToString("HHmmss") + ".log");
                    fi.Delete();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        public static void Write(string message)
        {
            // Only the first call starts the logger. The PacketQueue and ate used below are
            // created by Start.
            if (MessageThread == null)
            {
                Start();
            }

            lock (PacketQueue)
            {
                PacketQueue.Enqueue(message);
            }
            ate.Set();
        }

        public static void WriteLog(object msg, string type = "")
        {
            // Prefixes a time with milliseconds but no date; the date comes only from the file
            // name.
            var content = DateTime.Now.ToString("HH:mm:ss:fff") + " " + type + " " + msg;
            Log.Write(content);
        }

        public static void Error(string msg)
        {
            WriteLog(msg, "[Error]");
        }
        public static void Info(string msg)
        {
            WriteLog(msg, "[Info]");
        }
        public static void Unknown(string msg)
        {
            WriteLog(msg, "[Unknown]");
        }
        public static void Warning(string msg)
        {
            WriteLog(msg, "[Warning]");
        }
        public static void Success(string msg)
        {
            WriteLog(msg, "[Success]");
        }
    }
}
