using System;
using System.Threading;
using CS;
using Xunit;

public class PX_Cpt_PrcTests {
    [Fact]
    public void AlreadyRunAloneAndMutexes() {
        Assert.False(PX_Cpt_Prc.AlreadyRun());
        PX_Cpt_Prc prc = new PX_Cpt_Prc();
        prc.MutexDemo();
        prc.MutexDemo2();
        // The mutex is released again, so another thread can take it at once.
        bool got = false;
        Thread t = new Thread(() => {
            using (Mutex m = new Mutex(false, "mutex_sign")) {
                got = m.WaitOne(1000);
                if (got)
                    m.ReleaseMutex();
            }
        });
        t.Start();
        Assert.True(t.Join(5000));
        Assert.True(got);
    }
}
