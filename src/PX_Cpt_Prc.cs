using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Data;

namespace CS {
    public class PX_Cpt_Prc {

        //读取正在运行的进程
        public static DataTable GetProcess() {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(string));
            dt.Columns.Add("title", typeof(string));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("module", typeof(string));
            dt.Columns.Add("path", typeof(string));
            Process[] p = Process.GetProcesses();
            string str = @"select processId,executablePath from Win32_Process";
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(str))
            using (ManagementObjectCollection moc = mos.Get()) {
                // Only processes present in both the Process list and the WMI list survive the
                // join. WMI gives processId as uint, so it is unboxed as uint before the cast to
                // int.
                foreach (var item in from pr in p
                                     join mo in moc.Cast<ManagementObject>() on pr.Id equals (int)(uint)mo["processId"]
                                     select new { process = pr, path = (string)mo["executablePath"] }) {
                    DataRow dr = dt.NewRow();
                    dr["id"] = item.process.Id;
                    dr["name"] = item.process.ProcessName;
                    // WMI leaves executablePath null where the path cannot be read, and it is
                    // stored as "".
                    dr["path"] = item.path == null ? "" : item.path;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
        //杀死正在运行的进程
        public static void KillProcess(string exePath, bool exceptCur) {
            int curId = Process.GetCurrentProcess().Id;
            //wql
            //http://msdn.microsoft.com/en-us/library/aa394606%28v=vs.85%29.aspx
            string str = @"select processId,executablePath from Win32_Process";
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(str))
            using (ManagementObjectCollection moc = mos.Get()) {
                // Paths compare case-insensitively. An empty exePath matches every process whose
                // path could not be read.
                foreach (var item in from p in Process.GetProcesses()
                                     join mo in moc.Cast<ManagementObject>() on p.Id equals (int)(uint)mo["processId"]
                                     select new { process = p, path = mo["executablePath"] == null ? "" : (string)mo["executablePath"] }) {
                    if (item.path.ToLower() == exePath.ToLower())
                        if (!exceptCur || item.process.Id != curId)
                            item.process.Kill();
                }
            }
        }
        public static void KillProcessCur() {
            Process.GetCurrentProcess().Kill();
        }
        //判断进程是否已运行
        public static bool AlreadyRun() {
            Process curProc = Process.GetCurrentProcess();
            Process[] proc = Process.GetProcessesByName(curProc.ProcessName);
            // A single process with this name is this process itself.
            if (proc.Length == 1)
                return false;
            int num = 0;
            string curPath = Application.ExecutablePath;
            foreach (Process p in proc) {
                try {
                    // The current process is counted as well, so more than one exact,
                    // case-sensitive path match means another copy.
                    if (p.MainModule.FileName == curPath)
                        num++;
                }
                catch { //权限不够获取不到进程路径
                }
            }
            return num > 1;
        }
        //判断进程是否已运行
        public static bool AlreadyRun2() {
            string exePath = Application.ExecutablePath;
            int curId = Process.GetCurrentProcess().Id;
            string str = @"select processId,executablePath from Win32_Process";
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(str))
            using (ManagementObjectCollection moc = mos.Get()) {
                foreach (var item in from p in Process.GetProcesses()
                                     join mo in moc.Cast<ManagementObject>() on p.Id equals (int)(uint)mo["processId"]
                                     select new { process = p, path = mo["executablePath"] == null ? "" : (string)mo["executablePath"] }) {
                    // Unlike AlreadyRun, this compares case-insensitively and excludes itself by
                    // id rather than by count.
                    if (item.path.ToLower() == exePath.ToLower() && item.process.Id != curId)
                        return true;
                }
            }
            return false;
        }
        //运行
        public static string Run(string path, string args) {
            Process o = new Process();
            o.StartInfo.FileName = path;
            o.StartInfo.Arguments = args;
            o.StartInfo.UseShellExecute = false;
            o.StartInfo.RedirectStandardError = true;
            o.StartInfo.RedirectStandardOutput = true;
            o.Start();
            // Output is read before the wait, so that no full pipe blocks the child. The exit code is
            // not returned.
            string result = ReadOutput(o);
            o.WaitForExit();
            o.Close();
            return result;
        }
        public static void RunRdc(string ip) {
            Process o = new Process();
            o.StartInfo.FileName = Environment.ExpandEnvironmentVariables(@"%SystemRoot%\system32\mstsc.exe");
            o.StartInfo.Arguments = "/v:" + ip;
            o.Start();
        }
        public static string RunCmd(string args) {
            return RunCmd(args, "");
        }
        /// <summary>
        /// args is handed to cmd.exe as written. An empty workDir leaves the child in this
        /// process's current directory.
        /// </summary>
        public static string RunCmd(string args, string workDir) {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = "cmd.exe";
            info.Arguments = args;
            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false; //不使用系统外壳程序启动进程
            info.CreateNoWindow = true;
            info.WorkingDirectory = workDir;
            using (Process p = new Process()) {
                p.StartInfo = info;
                p.Start();
                // Blocks until both streams close.
                string result = ReadOutput(p);
                return result;
            }
        }
        /// <summary>
        /// Commands go in through stdin, one per line. The trailing "exit" and the close of stdin
        /// end the session so ReadToEnd can return.
        /// </summary>
        public static string RunPws(params string[] cmds) {
            Process proc = new Process();
            proc.StartInfo.FileName = "powershell.exe";
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.Start();

            StreamWriter sIn = proc.StandardInput;
            foreach (string cmd in cmds) {
                sIn.WriteLine(cmd);
            }
            sIn.WriteLine("cmd -argumentlist '/c'");

            sIn.WriteLine("exit");
            sIn.Close();
            string str = ReadOutput(proc);
            proc.WaitForExit();
            return str;
        }
        public static string RunSchtasks(string args) {
            try {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = "schtasks.exe";
                info.Arguments = args;
                info.RedirectStandardError = true;
                info.RedirectStandardOutput = true;
                info.UseShellExecute = false; //不使用系统外壳程序启动进程
                info.CreateNoWindow = true;
                using (Process p = new Process()) {
                    p.StartInfo = info;
                    p.Start();
                    string result = ReadOutput(p);
                    return result;
                }
            }
            catch (Exception ex) {
                return ex.Message;
            }
        }

        /// <summary>
        /// Stdout, then stderr, read to their ends. Stderr is read on another thread, so that neither
        /// pipe fills and blocks the child while the other is read.
        /// </summary>
        private static string ReadOutput(Process p) {
            Task<string> err = p.StandardError.ReadToEndAsync();
            return p.StandardOutput.ReadToEnd() + err.Result;
        }


        //删除自身：运行中的程序文件删不掉，交给 cmd 等几秒后删除，再结束本进程
        public static void DeleteSelf() {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = "cmd.exe";
            info.Arguments = "/c timeout /t 3 /nobreak & del /f /q \"" + Application.ExecutablePath + "\"";
            info.UseShellExecute = false;
            Process.Start(info);
            KillProcessCur();
        }


        #region mutex

        /// <summary>
        /// 互斥锁（线程同步）
        /// </summary>
        public void MutexDemo() {
            // The name is machine-wide, so every process using "mutex_sign" shares this lock.
            // WaitOne waits with no timeout.
            Mutex mutex = new Mutex(false, "mutex_sign");
            mutex.WaitOne();
            try {
            }
            finally {
                mutex.ReleaseMutex();
            }

        }
        /// <summary>
        /// 互斥锁（跨进程）
        /// </summary>
        public void MutexDemo2() {
            bool isNew;
            // isNew is false when another handle already holds the name. The handle is disposed
            // when the block ends, so the name stays claimed only while some other handle is open.
            using (Mutex m = new Mutex(false, "mutex_sign", out isNew)) {
                if (!isNew) return;
            }
        }

        #endregion


    }

}
