using System;
using System.Threading;


namespace CS {
    /// <summary>
    /// 当前状态
    /// </summary>
    public class PS {


        /// <summary>
        /// CompareExchange with the same compare and new value is an atomic read that never changes
        /// the field.
        /// </summary>
        public static bool isRefresh { get { return Interlocked.CompareExchange(ref isRefresh_, 0, 0) == 1; } }
        public static int acceptAll { get { return Interlocked.CompareExchange(ref acceptAll_, 0, 0); } }
        public static int socketAll { get { return Interlocked.CompareExchange(ref socketAll_, 0, 0); } }
        /// <summary>
        /// Interlocked.Read keeps 64-bit reads whole in a 32-bit process.
        /// </summary>
        public static long reqAll { get { return Interlocked.Read(ref reqAll_); } }
        public static long repAll { get { return Interlocked.Read(ref repAll_); } }
        public static long flowAll { get { return Interlocked.Read(ref flowAll_); } }
        public static long flowUpAll { get { return Interlocked.Read(ref flowUpAll_); } }
        public int accept { get { return Interlocked.CompareExchange(ref accept_, 0, 0); } }
        public int socket { get { return Interlocked.CompareExchange(ref socket_, 0, 0); } }
        public long req { get { return Interlocked.Read(ref req_); } }
        public long rep { get { return Interlocked.Read(ref rep_); } }
        public long flow { get { return Interlocked.Read(ref flow_); } }
        public long flowUp { get { return Interlocked.Read(ref flowUp_); } }


        private static int isRefresh_ = 0;
        private static int acceptAll_ = 0;
        private static int socketAll_ = 0;
        private static long reqAll_ = 0;
        private static long repAll_ = 0;
        private static long flowAll_ = 0;
        private static long flowUpAll_ = 0;
        private int accept_;
        private int socket_;
        private long req_;
        private long rep_;
        private long flow_;
        private long flowUp_;


        public static DateTime startTime = DateTime.Now;


        //监听到有刷新需要(PS)时,加此标志
        public static void SetRefresh(bool v) {
            // Only ever switches between 0 and 1, so repeated calls with the same value do
            // nothing.
            if (v)
                Interlocked.CompareExchange(ref isRefresh_, 1, 0);
            else
                Interlocked.CompareExchange(ref isRefresh_, 0, 1);
        }
        /// <summary>
        /// The instance counter and its static total move together. c is not range-checked, so a
        /// negative c lowers both.
        /// </summary>
        public void SetAccept(int c) {
            Interlocked.Add(ref acceptAll_, c);
            Interlocked.Add(ref accept_, c);
            Interlocked.CompareExchange(ref isRefresh_, 1, 0);
        }
        public void SetSocket(int c) {
            Interlocked.Add(ref socketAll_, c);
            Interlocked.Add(ref socket_, c);
            Interlocked.CompareExchange(ref isRefresh_, 1, 0);
        }
        /// <summary>
        /// Bytes go into req, flow and flowUp, both per instance and in the totals. Only flowUp has
        /// a reset, so flow keeps the running sum.
        /// </summary>
        public void SetReq(long l) {
            Interlocked.Add(ref reqAll_, l);
            Interlocked.Add(ref flowAll_, l);
            Interlocked.Add(ref flowUpAll_, l);
            Interlocked.Add(ref req_, l);
            Interlocked.Add(ref flow_, l);
            Interlocked.Add(ref flowUp_, l);
            Interlocked.CompareExchange(ref isRefresh_, 1, 0);
        }
        public void SetRep(long l) {
            Interlocked.Add(ref repAll_, l);
            Interlocked.Add(ref flowAll_, l);
            Interlocked.Add(ref flowUpAll_, l);
            Interlocked.Add(ref rep_, l);
            Interlocked.Add(ref flow_, l);
            Interlocked.Add(ref flowUp_, l);
            Interlocked.CompareExchange(ref isRefresh_, 1, 0);
        }
        /// <summary>
        /// Resets only the static upload total. Each instance's flowUp_ keeps counting.
        /// </summary>
        public static void ClearFlowUpAll() {
            Interlocked.Exchange(ref flowUpAll_, 0);
        }
        public void ClearFlowUp() {
            Interlocked.Exchange(ref flowUp_, 0);
        }

    }
}
