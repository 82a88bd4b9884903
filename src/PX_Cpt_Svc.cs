using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Management;
using System.IO;

namespace CS {
    public class PX_Cpt_Svc {


        /// <summary>
        /// key is only used for the existence check. The service name actually installed comes from
        /// the installers inside svcPath.
        /// </summary>
        public static string Install(string key, string svcPath) {
            if (!PX_Cpt.IsAdministrator())
                return "无权限";
            if (IsExist(key))
                return "已存在";
            try {
                using (AssemblyInstaller ins = new AssemblyInstaller()) {
                    ins.UseNewContext = true;
                    ins.Path = svcPath;
                    IDictionary dic = new Hashtable();
                    // Commit runs only if Install did not throw, and both share the same state
                    // dictionary. A failed Install is rolled back before its message is returned.
                    try {
                        ins.Install(dic);
                    }
                    catch {
                        ins.Rollback(dic);
                        throw;
                    }
                    ins.Commit(dic);
                }
                return "ok";
            }
            catch (Exception ex) {
                return ex.Message;
            }
        }
        public static string Uninstall(string svcPath) {
            if (!PX_Cpt.IsAdministrator())
                return "无权限";
            using (AssemblyInstaller ins = new AssemblyInstaller()) {
                ins.UseNewContext = true;
                ins.Path = svcPath;
                // Exceptions here are not caught and reach the caller, unlike in Install.
                ins.Uninstall(null);
            }
            return "ok";
        }
        public static bool IsExist(string svcName) {
            ServiceController[] svcs = ServiceController.GetServices();
            foreach (ServiceController svc in svcs)
                if (svc.ServiceName.ToLower() == svcName.ToLower())
                    return true;
            return false;
        }
        public static void Start(string svcName) {
            // Status throws for an unknown name. Start only acts from Stopped and does not wait
            // for Running.
            using (ServiceController svc = new ServiceController(svcName))
                if (svc.Status == ServiceControllerStatus.Stopped)
                    svc.Start();
        }
        public static void Stop(string svcName) {
            // Stop only acts from Running, so paused or pending services are left as they are.
            using (ServiceController svc = new ServiceController(svcName))
                if (svc.Status == ServiceControllerStatus.Running)
                    svc.Stop();
        }
        public static ManagementObject SelectByName(string svcName) {
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_Service"))
            using (ManagementObjectCollection moc = mos.Get()) {
                foreach (ManagementObject mo in moc)
                    if (mo["Name"].ToString().ToLower() == svcName.ToLower())
                        return mo;
            }
            return null;
        }
        /// <summary>
        /// s|status|start|stop|path
        /// </summary>
        public static string SelectInfoByName(string svcName) {
            ManagementObject mo = SelectByName(svcName);
            if (mo == null)
                return "";
            // Format is name，started or stopped，start mode，path. A null PathName leaves the last
            // field empty.
            string strRow = svcName + "，"
                + ((bool)mo["Started"] ? "启动" : "停止") + "，"
                + mo["StartMode"].ToString() + "，"
                + (mo["PathName"] == null ? "" : mo["PathName"].ToString());
            return strRow;
        }
        public static DataTable GetAll() {
            DataTable dt = new DataTable();
            dt.Columns.Add("serviceName", typeof(string));
            dt.Columns.Add("displayName", typeof(string));
            dt.Columns.Add("desc", typeof(string));
            dt.Columns.Add("status", typeof(string));
            dt.Columns.Add("startMode", typeof(string));
            dt.Columns.Add("path", typeof(string));
            ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_Service");
            foreach (ManagementObject mo in mos.Get()) {
                DataRow dr = dt.NewRow();
                dr["serviceName"] = mo["Name"].ToString();
                dr["displayName"] = mo["DisplayName"].ToString();
                dr["desc"] = mo["Description"] == null ? "" : mo["Description"].ToString();
                // Holds the raw Started flag as "True" or "False", not the text used by
                // SelectInfoByName.
                dr["status"] = mo["Started"].ToString();
                dr["startMode"] = mo["StartMode"].ToString();
                dr["path"] = mo["PathName"] == null ? "" : mo["PathName"].ToString();
                dt.Rows.Add(dr);
            }
            return dt;
        }
        public static void InstallByCmd(string svcPath) {
            string dir = Path.GetDirectoryName(svcPath);
            // InstallUtil.exe is expected beside the service file. Output and exit code are
            // discarded.
            string exe = dir + "\\InstallUtil.exe";
            string args = "\"" + svcPath + "\"";
            PX_Cpt_Prc.Run(exe, args);
        }
        public static void UninstallByCmd(string svcPath) {
            string dir = Path.GetDirectoryName(svcPath);
            string exe = dir + "\\InstallUtil.exe";
            string args = "\"" + svcPath + "\" /u";
            PX_Cpt_Prc.Run(exe, args);
        }
        public static void StartByCmd(string svcName) {
            if (!IsSafeName(svcName))
                return;
            // IsSafeName keeps quotes and cmd metacharacters out of the quoted name. Rejected
            // names return silently.
            PX_Cpt_Prc.Run("cmd.exe", "/c net start \"" + svcName + "\"");
        }
        public static void StopByCmd(string svcName) {
            if (!IsSafeName(svcName))
                return;
            PX_Cpt_Prc.Run("cmd.exe", "/c net stop \"" + svcName + "\"");
        }
        private static bool IsSafeName(string svcName) {
            // null is rejected too.
            return svcName != null && svcName.IndexOfAny(new char[] { '"', '&', '|', '<', '>', '^', '%', '\r', '\n' }) < 0;
        }


    }

}
