using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CS;
using Xunit;

public class PX_Cpt_PrcTests {
    [Fact]
    public void AlreadyRunAloneAndMutexes() {
        // Only this test process runs, so there is no second copy.
        Assert.False(PX_Cpt_Prc.AlreadyRun());
        PX_Cpt_Prc prc = new PX_Cpt_Prc();
        prc.MutexDemo();
        prc.MutexDemo2();
        // The mutex is released again, so another thread can take it at once.
        bool got = false;
        Thread t = new Thread(() => {
            using (Mutex m = new Mutex(false, "mutex_sign")) {
                // Getting the named mutex within a second shows the demos released it.
                got = m.WaitOne(1000);
                if (got)
                    m.ReleaseMutex();
            }
        });
        t.Start();
        Assert.True(t.Join(5000));
        Assert.True(got);
    }

    [Fact]
    public void GetProcessListsThisProcessWithItsPath() {
        DataTable dt = PX_Cpt_Prc.GetProcess();
        // The id column is compared as text.
        DataRow[] me = dt.Select("id = '" + Process.GetCurrentProcess().Id + "'");
        // For a program that mono runs, the path is its .exe.
        Assert.Equal(Application.ExecutablePath, me[0]["path"]);
        // At least one other process must report a path.
        Assert.Contains(dt.Select(), r => (string)r["path"] != "" && (string)r["path"] != Application.ExecutablePath);
    }

    [Fact]
    public void AlreadyRun2SeesASecondCopyAndKillProcessEndsThem() {
        Assert.False(PX_Cpt_Prc.AlreadyRun2());
        Assert.Equal("False", PX_Cpt_Prc.Run("mono", StandIns.Helper + " alreadyrun2").Trim());
        Process a = Process.Start("mono", StandIns.Helper + " wait");
        Process b = Process.Start("mono", StandIns.Helper + " wait");
        // Gives both copies time to start before the check.
        Thread.Sleep(1000);
        Assert.Equal("True", PX_Cpt_Prc.Run("mono", StandIns.Helper + " alreadyrun2").Trim());
        PX_Cpt_Prc.KillProcess(StandIns.Helper, true);
        Assert.True(a.WaitForExit(5000));
        Assert.True(b.WaitForExit(5000));
    }

    [Fact]
    public void RunCmdAndRunSchtasks() {
        string dir = StandIns.Use();
        Assert.Equal("a b\n", PX_Cpt_Prc.Run("/bin/echo", "a b"));
        // More output than a pipe holds comes back whole.
        Task<string> big = Task.Run(() => PX_Cpt_Prc.Run("/usr/bin/seq", "100000"));
        Assert.True(big.Wait(10000));
        // seq prints 9×2 + 90×3 + 900×4 + 9000×5 + 90000×6 + 7 = 588895 characters.
        Assert.Equal(588895, big.Result.Length);
        Assert.Equal("hi\n", PX_Cpt_Prc.RunCmd("/c echo hi"));
        // The second argument is the working directory.
        Assert.Equal(dir + "\n", PX_Cpt_Prc.RunCmd("/c pwd", dir));
        // Error output comes back along with normal output.
        Assert.Contains("No such file", PX_Cpt_Prc.RunCmd("/c ls /nonexistent"));

        Assert.Contains("SUCCESS", PX_Cpt_Prc.RunSchtasks("/create /tn demo /tr \"/bin/echo hi\" /sc daily"));
        Assert.Contains("demo                             daily      /bin/echo hi", PX_Cpt_Prc.RunSchtasks("/query"));
        Assert.Contains("SUCCESS", PX_Cpt_Prc.RunSchtasks("/delete /tn demo /f"));
        // A second delete of the same task reports ERROR.
        Assert.Contains("ERROR", PX_Cpt_Prc.RunSchtasks("/delete /tn demo /f"));
        // Where schtasks.exe can't be started at all, the exception's message comes back.
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", dir);
        try {
            Assert.NotEqual("", PX_Cpt_Prc.RunSchtasks("/query"));
        }
        finally {
            // PATH is restored even on failure, because later tests start programs through it.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Fact]
    public void RunPwsFeedsEachCommandToPowerShell() {
        StandIns.Use();
        string output = PX_Cpt_Prc.RunPws("Write-Output (2+3)", "Write-Output ('a' + 'b')");
        Assert.Contains("5\n", output);
        Assert.Contains("ab\n", output);
    }

    [Fact]
    public void RunRdcStartsTheRemoteDesktopClient() {
        StandIns.Use();
        string record = Path.Combine(Path.GetTempPath(), "mstsc.txt");
        File.Delete(record);
        PX_Cpt_Prc.RunRdc("10.0.0.5");
        // Polls up to 5 s (50 × 100 ms) for a record that is not empty.
        for (int i = 0; i < 50 && !(File.Exists(record) && new FileInfo(record).Length > 0); i++)
            Thread.Sleep(100);
        Assert.Equal("10.0.0.5\n", File.ReadAllText(record));
    }

    [Fact]
    public void DeleteSelfEndsTheProgramAndDeletesItsFile() {
        string dir = StandIns.Use();
        // A private copy, so that deleting it leaves the shared helper in place.
        foreach (string f in Directory.GetFiles(Path.GetDirectoryName(StandIns.Helper)))
            File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        Process p = Process.Start("mono", dir + "/Helper.exe deleteself");
        Assert.True(p.WaitForExit(10000));
        // The file outlives the process, so the deletion happens after the exit.
        Assert.True(File.Exists(dir + "/Helper.exe"));
        for (int i = 0; i < 100 && File.Exists(dir + "/Helper.exe"); i++)
            Thread.Sleep(100);
        Assert.False(File.Exists(dir + "/Helper.exe"));
    }
}

public class PX_Cpt_SvcTests {
    [Fact]
    public void InstallStartStopUninstall() {
        string svc = StandIns.Use() + "/DemoSvc.exe";
        File.WriteAllText(svc, "");
        Assert.Equal("ok", PX_Cpt_Svc.Install("DemoSvc", svc));
        // Service names match ignoring case.
        Assert.True(PX_Cpt_Svc.IsExist("demosvc"));
        Assert.Equal("已存在", PX_Cpt_Svc.Install("demosvc", svc));
        // The fields are name, state (停止 or 启动), start mode and path, joined by full-width commas.
        Assert.Equal("DemoSvc，停止，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        DataRow row = PX_Cpt_Svc.GetAll().Rows[0];
        // A null description becomes "", and Started is the text "False".
        Assert.Equal(new object[] { "DemoSvc", "DemoSvc", "", "False", "Manual", svc }, row.ItemArray);
        PX_Cpt_Svc.Start("DemoSvc");
        Assert.Equal("DemoSvc，启动，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        PX_Cpt_Svc.Stop("DemoSvc");
        Assert.Equal("DemoSvc，停止，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        Assert.Equal("ok", PX_Cpt_Svc.Uninstall(svc));
        Assert.False(PX_Cpt_Svc.IsExist("DemoSvc"));
        Assert.Equal("", PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        // Once the service is uninstalled, starting it throws.
        Assert.Throws<InvalidOperationException>(() => PX_Cpt_Svc.Start("DemoSvc"));
    }

    [Fact]
    public void ByCommand() {
        // A folder with a space in its name, as Program Files.
        string dir = Directory.CreateDirectory(StandIns.Use() + "/Program Files").FullName;
        string svc = dir + "/DemoSvc.exe";
        File.WriteAllText(svc, "");
        // InstallUtil.exe is looked for beside the service file.
        File.Copy(StandIns.Stubs + "/bin/InstallUtil.exe", dir + "/InstallUtil.exe");
        PX_Cpt_Svc.InstallByCmd(svc);
        Assert.Equal("DemoSvc，停止，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        // A name carrying '&' starts nothing.
        PX_Cpt_Svc.StartByCmd("DemoSvc&x");
        Assert.Equal("DemoSvc，停止，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        PX_Cpt_Svc.StartByCmd("DemoSvc");
        Assert.Equal("DemoSvc，启动，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        PX_Cpt_Svc.StopByCmd("DemoSvc");
        Assert.Equal("DemoSvc，停止，Manual，" + svc, PX_Cpt_Svc.SelectInfoByName("DemoSvc"));
        PX_Cpt_Svc.UninstallByCmd(svc);
        Assert.False(PX_Cpt_Svc.IsExist("DemoSvc"));
    }
}
