/*
 * Carries the start and end page numbers of a selected range in an event; both are set once by the
 * constructor and are read-only afterwards.
 */
using System;

namespace DorviNix.MoControls
{
    /// <summary>
    /// 并发请求控件选择区间变动事件
    /// </summary>
    public class SelectedEventArgs : EventArgs
    {
        /// <summary>
        /// 起始页数
        /// </summary>
        public int StartNum
        {
            get;
            private set;
        }

        /// <summary>
        /// 结束页数
        /// </summary>
        public int EndNum
        {
            get;
            private set;
        }

        public SelectedEventArgs(int startNum, int endNum)
        {
            StartNum = startNum;
            EndNum = endNum;
        }
    }
}
