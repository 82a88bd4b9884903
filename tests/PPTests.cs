using System;
using System.Data;
using System.Web.UI.WebControls;
using CS;
using Xunit;

public class PPTests {
    static DataTable Table(int rows) {
        DataTable dt = new DataTable();
        dt.Columns.Add("id", typeof(int));
        dt.Columns.Add("name", typeof(string));
        for (int i = 1; i <= rows; i++)
            dt.Rows.Add(i, "n" + i);
        return dt;
    }

    [Fact]
    public void PagingSortsNumbersAndPages() {
        // 25 rows at 10 per page make 3 pages, and page 3 holds the last 5. Sorted descending,
        // these are ids 5 to 1.
        PP p = PP.Paging(Table(25), new object[] { "id", "desc", 3, 10 });
        Assert.Equal(3, p.PIndex);
        Assert.Equal(3, p.PPageCount);
        Assert.Equal(25, p.PItemCount);
        Assert.Equal("共25个&nbsp;&nbsp;3/3", p.PInfo);
        Assert.Equal(5, p.Dt.Rows.Count);
        // num counts across the whole sorted table, so the first row of page 3 is 21.
        Assert.Equal(21, p.Dt.Rows[0]["num"]);
        Assert.Equal(5, p.Dt.Rows[0]["id"]);
        Assert.Equal(1, p.Dt.Rows[4]["id"]);

        // A page past the end is the last one, and an empty table is page 0 of 0.
        Assert.Equal(3, PP.Paging(Table(25), new object[] { "id", "asc", 99, 10 }).PIndex);
        PP empty = PP.Paging(Table(0), new object[] { "id", "asc", 3, 10 });
        Assert.Equal(0, empty.Dt.Rows.Count);
        Assert.Equal("共0个&nbsp;&nbsp;0/0", empty.PInfo);
    }

    [Fact]
    public void BindFillsGridViewAndRepeater() {
        GridView gv = new GridView();
        PP.Bind(PP.Paging(Table(25), new object[] { "id", "asc", 1, 10 }).Dt, gv);
        Assert.Equal(10, gv.Rows.Count);
        Repeater rep = new Repeater();
        PP.Bind(Table(4), rep);
        Assert.Equal(4, rep.Items.Count);
    }

    [Fact]
    public void FootCmdFromButtonsAndDropDownList() {
        Assert.Equal(new[] { 3, 10 }, PP.FootCmd(new Button { CommandArgument = "PNext" }, "", 2, 10));
        // PLast moves back one page.
        Assert.Equal(new[] { 1, 10 }, PP.FootCmd(new LinkButton { CommandArgument = "PLast" }, "", 2, 10));
        Assert.Equal(new[] { 7, 10 }, PP.FootCmd(new LinkButton { CommandArgument = "PJump" }, "7", 2, 10));
        // Text that is not a number keeps the current page.
        Assert.Equal(new[] { 2, 10 }, PP.FootCmd(new Button { CommandArgument = "PJump" }, "abc", 2, 10));
        // PEnd gives a page far past the end, and Paging turns it into the last page, as below.
        Assert.Equal(2047483647, PP.FootCmd(new Button { CommandArgument = "PEnd" }, "", 2, 10)[0]);
        DropDownList ddl = new DropDownList();
        ddl.Items.Add("10");
        ddl.Items.Add("20");
        ddl.SelectedIndex = 1;
        // A new page size from the list starts again at page 1.
        Assert.Equal(new[] { 1, 20 }, PP.FootCmd(ddl, "", 4, 10));

        Assert.Equal(new[] { 1, 10 }, PP.FootCmd2(new Button { CommandArgument = "pre" }, 2, 10));
        Assert.Equal(new[] { 3, 10 }, PP.FootCmd2(new LinkButton { CommandArgument = "next" }, 2, 10));
        Assert.Equal(new[] { 5, 10 }, PP.FootCmd2(new LinkButton { CommandArgument = "5" }, 2, 10));
        Assert.Equal(new[] { 0, 0 }, PP.FootCmd2(ddl, 2, 10));
    }
}
