using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using CS;
using Xunit;

public class PX_File_XmlTests {
    [Fact]
    public void StoreAddSelectUpdateDelete() {
        // A new file each run, so no earlier entries remain.
        PX_File_Xml.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        PX_File_Xml.Ini();
        // The key holds both quote kinds, and SelectByKey must still find it.
        PX_File_Xml.Add("a'b\"c", "1", "2");
        PX_File_Xml.Add("k", "3", "4");
        PX_File_Xml.Add("k", "5", "6");
        PX_File_Xml.Update("k", "7", "8");
        XmlElement k = PX_File_Xml.SelectByKey("k");
        Assert.Equal("7", k.GetAttribute("k2"));
        Assert.Equal("8", k.GetAttribute("k3"));
        Assert.Equal("1", PX_File_Xml.SelectByKey("a'b\"c").GetAttribute("k2"));
        Assert.Null(PX_File_Xml.SelectByKey("none"));

        PX_File_Xml.Delete("a'b\"c");
        Assert.Null(PX_File_Xml.SelectByKey("a'b\"c"));
        PX_File_Xml.Delete("k");
        Assert.Null(PX_File_Xml.SelectByKey("k"));

        // DeleteOld drops entries older than 30 days and keeps new ones.
        PX_File_Xml.Add("new", "", "");
        PX_File_Xml.Add("old", "", "");
        string xml = File.ReadAllText(PX_File_Xml.path);
        string now = PX_File_Xml.SelectByKey("old").GetAttribute("create");
        // LastIndexOf, because "new" may carry the same second as "old", which was added last.
        int at = xml.LastIndexOf(now);
        // The same second-precision format as the create attribute.
        File.WriteAllText(PX_File_Xml.path, xml.Substring(0, at) + DateTime.Now.AddDays(-31).ToString("yyyy-MM-dd HH:mm:ss") + xml.Substring(at + now.Length));
        PX_File_Xml.DeleteOld();
        Assert.NotNull(PX_File_Xml.SelectByKey("new"));
        Assert.Null(PX_File_Xml.SelectByKey("old"));
        PX_File_Xml.DeleteAll();
        Assert.Null(PX_File_Xml.SelectByKey("new"));
        File.Delete(PX_File_Xml.path);
    }
}

public class PX_Cpt_StartupTests {
    [Fact]
    public void AddExistDelWritesARealShortcut() {
        // Mono has no Startup folder: GetDir is "", so the shortcut lands beside the current directory.
        string cwd = Environment.CurrentDirectory;
        // A fresh current directory, so that shortcut files from other runs cannot collide.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        try {
            string key = "demo";
            Assert.Equal("", PX_Cpt_Startup.GetDir());
            Assert.Equal("ok", PX_Cpt_Startup.Add(key, @"C:\Program Files\demo\demo.exe"));
            // A second Add under the same key reports 已存在.
            Assert.Equal("已存在", PX_Cpt_Startup.Add(key, @"C:\other.exe"));
            Assert.True(PX_Cpt_Startup.Exist(key));
            byte[] lnk = File.ReadAllBytes(PX_Cpt_Startup.Get(key));
            // 0x4C is 76, the header size field.
            Assert.Equal(0x4C, lnk[0]);
            // The CLSID sits at bytes 4 to 19.
            Assert.Equal(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(new ArraySegment<byte>(lnk, 4, 16).ToArray()));
            // The path is stored as NUL-terminated single-byte text. It is plain ASCII here, so
            // ASCII decoding finds it.
            Assert.Contains(@"C:\Program Files\demo\demo.exe" + "\0", System.Text.Encoding.ASCII.GetString(lnk));
            Assert.Equal(0, PX_Cpt_Startup.GetAll().Rows.Count);
            PX_Cpt_Startup.Del(key);
            Assert.False(PX_Cpt_Startup.Exist(key));
        }
        finally {
            Environment.CurrentDirectory = cwd;
        }
    }
}

public class PX_DefendTests {
    [Fact]
    public void GetTcpsListsIPv6AndLeavesOutIPv4Loopback() {
        // Port 0 lets the system pick a free port.
        TcpListener l6 = new TcpListener(IPAddress.IPv6Loopback, 0);
        TcpListener l4 = new TcpListener(IPAddress.Loopback, 0);
        l6.Start();
        l4.Start();
        using (TcpClient c6 = new TcpClient(AddressFamily.InterNetworkV6))
        using (TcpClient c4 = new TcpClient()) {
            c6.Connect(IPAddress.IPv6Loopback, ((IPEndPoint)l6.LocalEndpoint).Port);
            c4.Connect(IPAddress.Loopback, ((IPEndPoint)l4.LocalEndpoint).Port);
            string tcps = PX_Defend.GetTcps();
            // Mono prints the IPv6 address its own way, so only the listener's port is matched.
            Assert.Matches(@"local:\[.*\]:\d+，remote:\[.*\]:" + ((IPEndPoint)l6.LocalEndpoint).Port + "，", tcps);
            // The IPv4 loopback port must not appear followed by a space.
            Assert.DoesNotContain(":" + ((IPEndPoint)l4.LocalEndpoint).Port + " ", tcps);
        }
        l6.Stop();
        l4.Stop();
    }
}
