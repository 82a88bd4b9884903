using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;

namespace CS {
    public class PX_Concurrent {


        public static ConcurrentDictionary<string, long> flowDtr = new ConcurrentDictionary<string, long>();

        public static long FlowGet(string acc) {
            long flow = 0;
            flowDtr.TryGetValue(acc.ToLower(), out flow);
            return flow;
        }
        public static void FlowAppend(string acc, long flow) {
            // Keys are stored lowercased, and FlowGet and FlowRemove look them up the same way.
            flowDtr.AddOrUpdate(acc.ToLower(), flow, (k, v) => {
                v += flow;
                return v;
            });
        }
        public static bool FlowRemove(string acc) {
            long v = 0;
            bool b = flowDtr.TryRemove(acc.ToLower(), out v);
            return b;
        }
        public static DataTable FlowToDt() {
            DataTable dt = new DataTable();
            dt.Columns.Add("acc", typeof(string));
            dt.Columns.Add("flow", typeof(long));
            // An empty table is named "0" so that TableName always holds the total.
            if (flowDtr.Count == 0) {
                dt.TableName = "0";
                return dt;
            }
            long all = 0;
            foreach (KeyValuePair<string, long> kv in flowDtr) {
                // Each entry is taken out as it is reported, so flow appended meanwhile is kept for
                // the next call.
                long flow;
                if (!flowDtr.TryRemove(kv.Key, out flow))
                    continue;
                DataRow dr = dt.NewRow();
                dr["acc"] = kv.Key;
                dr["flow"] = flow;
                all += flow;
                dt.Rows.Add(dr);
            }
            // Draining the dictionary makes each call report only flow since the previous call.
            // For example, a=100 and b=50 give two rows and TableName "150".
            dt.TableName = all.ToString();
            return dt;
        }

    }
}
