using System;
using System.Data;
using System.Drawing;
using CS;

namespace Example {
    class Program {
        static void Main(string[] args) {
            // The date is 30 days ahead, so it is still open and prints as a "到期" date.
            Console.WriteLine("PL.DateText: " + PL.DateText(DateTime.Now.AddDays(30)));

            // An empty string starts a new settings text.
            string settings = PL.DataSet("", "user", "张三");
            Console.WriteLine("PL.DataSet: " + settings + "  DataGet: " + PL.DataGet(settings, "user"));

            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            for (int i = 1; i <= 25; i++)
                dt.Rows.Add(i);
            // The array holds the sort column, the direction, the page and the page size. With 25
            // rows and 10 per page, page 3 is the last one and holds ids 21 to 25.
            PP page = PP.Paging(dt, new object[] { "id", "asc", 3, 10 });
            Console.WriteLine("PP.Paging: " + page.PInfo + ", rows " + page.Dt.Rows[0]["id"] + ".." + page.Dt.Rows[page.Dt.Rows.Count - 1]["id"]);

            PX_Concurrent.FlowAppend("Bob", 100);
            // Keys match ignoring case, so this adds to "Bob" and FlowGet prints 150.
            PX_Concurrent.FlowAppend("bob", 50);
            Console.WriteLine("PX_Concurrent.FlowGet: " + PX_Concurrent.FlowGet("Bob"));

            Console.WriteLine("PX_Cpy_JD.GetProductId: " + PX_Cpy_JD.GetProductId("https://item.jd.com/100012043978.html"));

            using (Bitmap b = new Bitmap(64, 32)) {
                using (Graphics g = Graphics.FromImage(b))
                    g.FillRectangle(Brushes.Red, 0, 0, 32, 32);
                Console.WriteLine("PX_Img.Feature: " + PX_Img.Feature(b));
            }
        }
    }
}
