using System;
using System.IO;
using System.Security.Principal;
using System.Text;

namespace CS {
    public class PX_Cpt {


        //是否管理员
        public static bool IsAdministrator() {
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// 创建快捷方式：Shell Link (.lnk) 文件，只有文件头和 LinkInfo（本地路径 targetPath）
        /// </summary>
        public static string CreateShortcut(string file, string targetPath) {
            try {
                // VolumeID: size 17, DRIVE_FIXED, serial 0, label offset 16, empty label.
                byte[] volume = new byte[] { 17, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 16, 0, 0, 0, 0 };
                // Encoding.Default uses the system ANSI code page, so a character it cannot hold
                // is written as '?'.
                byte[] path = Encoding.Default.GetBytes(targetPath + "\0");
                // The 28-byte LinkInfo header, the VolumeID, the path and one byte for the empty
                // CommonPathSuffix. For "C:\a.exe" plus NUL (9 bytes): 28 + 17 + 9 + 1 = 55.
                int infoSize = 28 + volume.Length + path.Length + 1;
                using (BinaryWriter w = new BinaryWriter(File.Create(file))) {
                    // ShellLinkHeader (76 bytes); LinkFlags = HasLinkInfo, ShowCommand = SW_SHOWNORMAL.
                    w.Write(76);
                    w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                    w.Write(2);
                    // FileAttributes, the three FILETIMEs, FileSize and IconIndex: 4 + 24 + 4 + 4
                    // = 36.
                    w.Write(new byte[36]);
                    w.Write(1);
                    // HotKey and the reserved fields make the header exactly 76 bytes.
                    w.Write(new byte[12]);
                    // LinkInfo with VolumeIDAndLocalBasePath; CommonPathSuffix is the empty string at its end.
                    w.Write(infoSize);
                    w.Write(28);
                    w.Write(1);
                    w.Write(28);
                    w.Write(28 + volume.Length);
                    w.Write(0);
                    // The suffix is the last byte of LinkInfo.
                    w.Write(infoSize - 1);
                    w.Write(volume);
                    w.Write(path);
                    w.Write((byte)0);
                    // TerminalBlock
                    w.Write(0);
                }
                return "ok";
            }
            catch (Exception ex) {
                // Failures come back as the message instead of an exception; success is "ok".
                return ex.Message;
            }
        }

    }
}
