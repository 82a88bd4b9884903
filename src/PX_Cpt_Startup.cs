using System;
using System.Data;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Management;
using System.IO;

namespace CS {
    public class PX_Cpt_Startup {

        /// <summary>
        /// key becomes the shortcut file name. An existing shortcut is left untouched.
        /// </summary>
        public static string Add(string key,string targetPath) {
            if (Exist(key))
                return "已存在";
            string file = GetDir() + "\\" + key + ".lnk";
            return PX_Cpt.CreateShortcut(file, targetPath);
        }
        public static void Del(string key) {
            // File.Delete does not throw when the file is already gone.
            File.Delete(GetDir() + "\\" + key + ".lnk");
        }
        public static bool Exist(string key) {
            return File.Exists(GetDir()+"\\"+key+".lnk");
        }
        public static string Get(string key) {
            return GetDir()+"\\"+key+".lnk";
        }
        public static string GetDir() {
            // Administrators use the all-users Startup folder and others the per-user one. Add,
            // Del, Exist and Get all follow this, so a shortcut made as administrator is not seen
            // by a non-admin run.
            string dir = Environment.GetFolderPath(PX_Cpt.IsAdministrator() ? Environment.SpecialFolder.CommonStartup : Environment.SpecialFolder.Startup);
            return dir;
        }
        public static DataTable GetAll() {

            DataTable dt = new DataTable();
            dt.Columns.Add("type", typeof(string));
            dt.Columns.Add("path", typeof(string));

            string dirLm = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup);
            // When the all-users folder path is empty, per-user entries are not listed either.
            if (dirLm == "")
                return dt;
            // Lists every file in the folder, not only .lnk files. LM rows come before CU rows.
            string[] fileLm = Directory.GetFiles(dirLm);
            for (int i = 0; i < fileLm.Length; i++) {
                DataRow dr = dt.NewRow();
                dr["type"] = "LM";
                dr["path"] = fileLm[i];
                dt.Rows.Add(dr);
            }

            string dirCu = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            if (dirCu == "")
                return dt;
            string[] fileCu = Directory.GetFiles(dirCu);
            for (int i = 0; i < fileCu.Length; i++) {
                DataRow dr = dt.NewRow();
                dr["type"] = "CU";
                dr["path"] = fileCu[i];
                dt.Rows.Add(dr);
            }

            return dt;
        }


    }

}
