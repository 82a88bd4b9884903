using System;
using System.Data;
using System.IO;
using System.Text;
using CS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PLTests {
    [Fact]
    public void DateCanAndDateText() {
        Assert.True(PL.DateCan(DateTime.Now));
        Assert.False(PL.DateCan(DateTime.Now.AddDays(-1)));
        // Today still counts as open, so it shows its date.
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd") + " 到期", PL.DateText(DateTime.Now));
        Assert.Equal("已过期", PL.DateText(new DateTime(2020, 1, 1)));
        // A date this far back reads as never opened, not as expired.
        Assert.Equal("未开通", PL.DateText(new DateTime(1800, 1, 1)));
    }

    [Fact]
    public void DataSetAndDataGet() {
        string doc = PL.DataSet("", "user", "张三");
        doc = PL.DataSet(doc, "pwd", "a<b&c");
        doc = PL.DataSet(doc, "user", "李四");
        // Values are stored as base64, so '<' and '&' leave the markup whole. Setting a key again
        // replaces it in place and keeps the order.
        Assert.Equal("<user>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("李四")) + "</user><pwd>" + Convert.ToBase64String(Encoding.UTF8.GetBytes("a<b&c")) + "</pwd>", doc);
        Assert.Equal("李四", PL.DataGet(doc, "user"));
        Assert.Equal("a<b&c", PL.DataGet(doc, "pwd"));
        Assert.Equal("", PL.DataGet(doc, "none"));
        // A key that is not an element name leaves the settings as they were.
        Assert.Equal(doc, PL.DataSet(doc, "1 bad", "x"));
        Assert.Equal("", PL.DataGet(doc, "1 bad"));
    }
}

public class PSTests {
    [Fact]
    public void CountersAndTotals() {
        PS a = new PS(), b = new PS();
        // The totals are static and shared, so they are checked as deltas from these values.
        long flowAll = PS.flowAll, reqAll = PS.reqAll;
        int acceptAll = PS.acceptAll;
        PS.SetRefresh(false);
        a.SetAccept(2);
        // Deltas add with their sign: +2 and -1 raise acceptAll by 1.
        b.SetAccept(-1);
        // SetAccept sets isRefresh again after it was cleared.
        Assert.True(PS.isRefresh);
        a.SetSocket(3);
        a.SetReq(100);
        b.SetRep(50);
        Assert.Equal(2, a.accept);
        Assert.Equal(acceptAll + 1, PS.acceptAll);
        Assert.Equal(3, a.socket);
        Assert.Equal(100, a.req);
        Assert.Equal(50, b.rep);
        Assert.Equal(100, a.flow);
        Assert.Equal(reqAll + 100, PS.reqAll);
        // flowAll counts both directions: 100 requested plus 50 answered.
        Assert.Equal(flowAll + 150, PS.flowAll);
        a.ClearFlowUp();
        Assert.Equal(0, a.flowUp);
        Assert.Equal(50, b.flowUp);
        PS.ClearFlowUpAll();
        Assert.Equal(0, PS.flowUpAll);
        Assert.Equal(100, a.flow);
    }
}

public class PX_ConcurrentTests {
    [Fact]
    public void FlowAppendGetRemoveAndDrain() {
        // FlowToDt drains the store, so this first call drops leftovers. The next call's TableName
        // "0" is the total drained.
        PX_Concurrent.FlowToDt();
        Assert.Equal("0", PX_Concurrent.FlowToDt().TableName);
        PX_Concurrent.FlowAppend("Bob", 5);
        PX_Concurrent.FlowAppend("bob", 7);
        PX_Concurrent.FlowAppend("Ann", 100);
        Assert.Equal(12, PX_Concurrent.FlowGet("Bob"));
        Assert.True(PX_Concurrent.FlowRemove("ANN"));
        // Keys match ignoring case, so the second removal finds nothing.
        Assert.False(PX_Concurrent.FlowRemove("ann"));
        PX_Concurrent.FlowAppend("Cy", 3);
        DataTable dt = PX_Concurrent.FlowToDt();
        Assert.Equal(2, dt.Rows.Count);
        // TableName is the drained total: Bob 5 + 7 plus Cy 3 = 15, with Ann already removed.
        Assert.Equal("15", dt.TableName);
        Assert.Equal(0, PX_Concurrent.FlowGet("bob"));
    }
}
