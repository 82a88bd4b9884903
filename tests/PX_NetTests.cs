using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CS;
using Xunit;

public class PX_Cpy_JDTests {
    [Fact]
    public void GetProductId() {
        Assert.Equal("100012043978", PX_Cpy_JD.GetProductId("https://item.jd.com/100012043978.html"));
        // No host is needed; the digits before ".html" are taken.
        Assert.Equal("12345", PX_Cpy_JD.GetProductId("12345.html"));
    }

    [Fact]
    public void GetPriceAsksThePriceServerThroughTheProxy() {
        int port;
        // {0} is filled with the port that was picked.
        Process server = StandIns.Serve(StandIns.Stubs + "/jd/price_server.py {0}", out port);
        string proxy = Environment.GetEnvironmentVariable("http_proxy");
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        try {
            Assert.Equal("5999.00", PX_Cpy_JD.GetPrice("100012043978"));
            Assert.Equal("4288.50", PX_Cpy_JD.GetPrice("100008348542"));
            // An id the server doesn't know throws.
            Assert.Throws<IndexOutOfRangeException>(() => PX_Cpy_JD.GetPrice("1"));
        }
        finally {
            Environment.SetEnvironmentVariable("http_proxy", proxy);
            server.Kill();
            server.WaitForExit();
        }
    }
}

public class PX_Net_EmailTests {
    [Fact]
    public void SendAndSend2DeliverToAnSmtpServer() {
        string attach = Path.Combine(StandIns.Use(), "报告.txt");
        File.WriteAllText(attach, "attached");
        int port;
        // DebuggingServer prints each message to standard output. -u leaves it unbuffered, so the
        // output survives the kill.
        Process server = StandIns.Serve("-u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:{0}", out port);
        PX_Net_Email mail = new PX_Net_Email {
            title = "标题", body = "<b>正文</b>", attachs = new[] { attach }, server = "127.0.0.1", port = port,
            name = "我", account = "me@x.test", pwd = "pwd", ssl = false, toEmails = "a@x.test;;b@x.test;"
        };
        // Sent at the same time to a server where nothing listens, which fails alone.
        PX_Net_Email none = new PX_Net_Email { title = "t", body = "b", server = "127.0.0.2", port = port, account = "me@x.test", pwd = "pwd", toEmails = "c@x.test" };
        try {
            Assert.Equal("ok", PX_Net_Email.Send(mail));
            Task<string> toNone = Task.Run(() => PX_Net_Email.Send2(none));
            Assert.Equal("ok", PX_Net_Email.Send2(mail));
            Assert.StartsWith("ex:", toNone.Result);
        }
        finally {
            server.Kill();
            server.WaitForExit();
        }
        // Read after the kill, when all output is in.
        string printed = server.StandardOutput.ReadToEnd();
        Assert.Equal(2, Regex.Matches(printed, "MESSAGE FOLLOWS").Count);
        // Empty entries between semicolons are dropped.
        Assert.Contains("b'To: a@x.test, b@x.test'", printed);
        // The attachment's body goes out base64-encoded.
        Assert.Contains("b'YXR0YWNoZWQ='", printed);
        // The body's Chinese text goes out as raw UTF-8 bytes.
        Assert.Contains("b'<b>\\xe6\\xad\\xa3\\xe6\\x96\\x87</b>'", printed);
        // Nothing listens on the port any more.
        Assert.StartsWith("ex:", PX_Net_Email.Send(mail));
    }
}
