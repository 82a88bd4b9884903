/*
 * Sorts, numbers and pages a DataTable, then turns paging-bar clicks into a new page index and
 * page size. Paging runs Sort, AddPNum, GetPageCount, GetPIndex and Select in that order and
 * returns the page rows with their paging data in a PP object. FootCmd and FootCmd2 take the
 * current index and page size and return them as a two-element int array, index first. Bind
 * attaches the resulting table to a GridView or Repeater.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;

namespace CS
{
    /// <summary>
    /// Holds the result of one Paging call: the page's rows, the clamped page index, the page
    /// count, the total row count and a display string.
    /// </summary>
    public class PP
    {
        public DataTable Dt;
        public int PIndex;
        public int PPageCount; //页数
        public int PItemCount; //项数
        /// <summary>
        /// Markup text built in Paging, holding the total row count and "index/pageCount" separated
        /// by &amp;nbsp; entities.
        /// </summary>
        public String PInfo;

        #region 对DataTable进行排序、增加一个序号列、分页等方法

        /// <summary>
        /// 功能：对一个DataTable进行排序、增加一个序号列以及分页。包括Paging、Sort、AddPNum、Select、GetPageCount、GetPIndex六个自定义方法
        /// </summary>
        /// <param name="dt">需要进行操作的DataTable</param>
        /// <param name="para">排序字段，排序方法，用户点击页码，指定每页的大小</param>
        /// <returns>进行完排序、序号添加、分页等操作之后的一个DataTable及其分页信息</returns>
        public static PP Paging(DataTable dt, object[] para)
        {
            // The para array is read by position: sort column, sort direction, requested page,
            // page size.
            string sortName = para[0].ToString();
            string sortType = para[1].ToString();
            int index = int.Parse(para[2].ToString());
            int pageSize = int.Parse(para[3].ToString());

            int totalCount = dt.Rows.Count;

            // Sort returns a new table from DefaultView.ToTable, so the "num" column is added to
            // that copy, not to the caller's table.
            dt = Sort(dt, sortName, sortType);
            dt = AddPNum(dt);

            // Example: 23 rows with pageSize 10 give pageCount 3, a requested index 5 is clamped
            // to 3, and Select returns rows 21 to 23.
            int pageCount = GetPageCount(dt, pageSize);
            // With an empty table pageCount is 0, so GetPIndex returns 0 and the info string reads
            // 0/0.
            index = GetPIndex(index, pageCount);
            dt = Select(dt, index, pageSize);

            String str = "共" + totalCount + "个&nbsp;&nbsp;" + index + "/" + pageCount;
            return new PP { Dt = dt, PIndex = index, PPageCount = pageCount, PItemCount = totalCount, PInfo = str };
        }

        /// <summary>
        /// 功能：给一个GridView绑定数据
        /// </summary>
        /// <param name="dt">需要绑定到GridView控件中的数据</param>
        /// <param name="gv">将数据绑定到此GridView</param>
        public static void Bind(DataTable dt, GridView gv)
        {
            gv.DataSource = dt;
            gv.DataBind();
        }

        /// <summary>
        /// 功能：给一个Repeater绑定数据
        /// </summary>
        /// <param name="dt">需要绑定到Repeater控件中的数据</param>
        /// <param name="rep">将数据绑定到此Repeater</param>
        public static void Bind(DataTable dt, Repeater rep)
        {
            rep.DataSource = dt;
            rep.DataBind();
        }

        /// <summary>
        /// 功能：对一个DataTable按照指定的列和指定的方法进行排序
        /// </summary>
        /// <param name="dt">需要排序的DataTable</param>
        /// <param name="sortName">把哪一列作为排序的依据？</param>
        /// <param name="sortType">按照升序排列还是降序排列？</param>
        /// <returns>排完序之后的DataTable</returns>
        private static DataTable Sort(DataTable dt, String sortName, String sortType)
        {
            //采用了DataView的Sort方法
            dt.DefaultView.Sort = sortName + " " + sortType;
            
            // This also leaves the sort set on the caller's DefaultView.
            return dt.DefaultView.ToTable();
        }

        /// <summary>
        /// 功能：给一个DataTable增加一列，该列用于表示该行是第几行
        /// </summary>
        private static DataTable AddPNum(DataTable dt)
        {
            // Adding this column throws DuplicateNameException if the table already has a "num"
            // column.
            dt.Columns.Add(new DataColumn("num", typeof(int)));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Numbers follow the sorted order, starting at 1, which Select relies on to find
                // where a page starts.
                dt.Rows[i]["num"] = i + 1;
            }
            return dt;
        }

        /// <summary>
        /// 功能：读取一个DataTable中的某一部分数据
        /// </summary>
        /// <param name="dt">将要被读取数据的那个DataTable</param>
        /// <param name="index">读取第几页数据？</param>
        /// <param name="pageSize">每页显示几行？</param>
        /// <returns>指定的DataTable中的一个子集</returns>
        private static DataTable Select(DataTable dt, int index, int pageSize)
        {
            DataTable nDt = dt.Clone();//克隆结构
            object[] objs = new object[dt.Columns.Count];

            // Rows are scanned from the start and skipped until their number passes the start
            // offset. Example: index 2 and pageSize 10 give sNum 10, so rows numbered 11 to 20 are
            // copied.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int pNum = int.Parse(dt.Rows[i]["num"].ToString());
                int sNum = (index - 1) * pageSize;

                if (pNum > sNum)
                {
                    // One buffer is reused for every row, because Rows.Add copies the values into
                    // a new row.
                    dt.Rows[i].ItemArray.CopyTo(objs, 0);
                    nDt.Rows.Add(objs);//添加数据，形成不带笛卡尔积的干净的DataTable
                }
                if (nDt.Rows.Count >= pageSize) break;//取到每页的数据后，退出循环
            }
            return nDt;
        }

        /// <summary>
        /// 功能：返回一个数值，表示页数
        /// </summary>
        /// <param name="dt">最原始的那个DataTable(尚未进行分页)</param>
        /// <param name="pageSize">每页显示几行数据？</param>
        /// <returns>总页数</returns>
        private static int GetPageCount(DataTable dt, int pageSize)
        {
            int totalPNum = dt.Rows.Count;
            // Rounds up so a partial last page counts. A pageSize of 0 throws
            // DivideByZeroException here.
            int pageCount = (totalPNum % pageSize) == 0 ? (totalPNum / pageSize) : (totalPNum / pageSize) + 1;
            return pageCount;
        }

        /// <summary>
        /// 功能：获取Index的真实值
        /// </summary>
        /// <param name="index">页码的初始值</param>
        /// <param name="pageCount">总页数</param>
        /// <returns>返回index的真正值</returns>
        private static int GetPIndex(int index, int pageCount)
        {
            if (index < 1)
            {
                index = 1;
            }
            // This check runs after the lower bound, so a pageCount of 0 pulls an index of 1 back
            // down to 0.
            if (index > pageCount)
            {
                index = pageCount;
            }
            return index;
        }
        #endregion

        #region 点击底部导航条之后的事件处理逻辑
        public static int[] FootCmd(object sender, string input, object indexObj, object pageSizeObj)
        {
            string Index = indexObj.ToString();
            string PageSize = pageSizeObj.ToString();

            int[] nIndex_PageSize = new int[2];

            // The default ToString of a control gives its full type name, such as
            // System.Web.UI.WebControls.Button, and the fifth dot-separated part is the class
            // name.
            if (sender.ToString().Split('.')[4] == "Button" ||
                sender.ToString().Split('.')[4] == "LinkButton")
            {
                string cmd = (sender.ToString().Split('.')[4] == "Button") ?
                    ((Button)sender).CommandArgument : ((LinkButton)sender).CommandArgument;

                switch (cmd)
                {
                    case "PFirst":
                        nIndex_PageSize[0] = 1;
                        break;
                    case "PLast":
                        // Decrements the current index without a lower bound. An index of 0 or
                        // less is raised to 1 later by GetPIndex.
                        nIndex_PageSize[0] = int.Parse(Index) - 1;
                        break;
                    case "PNext":
                        nIndex_PageSize[0] = int.Parse(Index) + 1;
                        break;
                    case "PEnd":
                        // Deliberately oversized, so that GetPIndex clamps it to the last page.
                        nIndex_PageSize[0] = 2047483647;
                        break;
                    case "PJump":
                        try
                        {
                            nIndex_PageSize[0] = int.Parse(input);
                        }
                        catch
                        {
                            nIndex_PageSize[0] = int.Parse(Index);
                        }
                        break;
                    default:
                        nIndex_PageSize[0] = int.Parse(Index);
                        break;
                }
                nIndex_PageSize[1] = int.Parse(PageSize);
            }
            else
            {
                // Any other sender is cast to DropDownList, which throws for other control types.
                // A page size change from the list returns to page 1.
                nIndex_PageSize[0] = 1;
                nIndex_PageSize[1] = int.Parse(((DropDownList)sender).SelectedItem.Value);
            }
            return nIndex_PageSize;
        }

        /// <summary>
        /// 功能：在点击分页栏里的按钮后，产生一个新的页码和每页显示的行数
        /// </summary>
        /// <param name="sender">哪个对象触发了控件的点击事件？</param>
        /// <param name="indexObj">原本是第几页</param>
        /// <param name="pageSizeObj">每页显示几行</param>
        /// <returns>新的页码和每页显示的行数</returns>
        public static int[] FootCmd2(object sender, object indexObj, object pageSizeObj)
        {
            string Index = indexObj.ToString();
            string PageSize = pageSizeObj.ToString();

            int[] nIndex_PageSize = new int[2];

            if (sender.ToString().Split('.')[4] == "Button" ||
                sender.ToString().Split('.')[4] == "LinkButton")
            {
                string cmd = (sender.ToString().Split('.')[4] == "Button") ?
                    ((Button)sender).CommandArgument : ((LinkButton)sender).CommandArgument;

                switch (cmd)
                {
                    case "pre":
                        nIndex_PageSize[0] = int.Parse(Index) - 1;
                        break;
                    case "next":
                        nIndex_PageSize[0] = int.Parse(Index) + 1;
                        break;
                    default:
                        // Any other command argument is taken as a page number. A non-numeric
                        // value throws FormatException.
                        nIndex_PageSize[0] = int.Parse(cmd);
                        break;
                }
                nIndex_PageSize[1] = int.Parse(PageSize);
            }
            // If the sender is not a Button or LinkButton, the array keeps its zeros, and
            // GetPIndex would raise a 0 index to 1.
            return nIndex_PageSize;
        }
        #endregion
    }
}
