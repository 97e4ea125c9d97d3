using System;using System.Collections.Generic;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
   
    /// <summary>
    /// 淘客DEMO中需要用到的事件
    /// </summary>
    public class TBEvent
    {
       /// <summary>
       /// 请求事件
       /// </summary>
        public const int REQUEST_EVENT = 1;
      
        /// <summary>
        /// 查询完毕事件
        /// </summary>
        public const int APP_EVENT_SEARCHDONE = 2; 
        
    }

    /// <summary>
    /// 淘客DEMO中SDK返回结果事件参数
    /// </summary>
    public class TBEventArgs:EventArgs 
    {
        /// <summary>
        /// 事件ID
        /// </summary>
        public readonly int m_EventId;

        /// <summary>
        /// Result code of the event. This and the fields below are public and can be changed; only
        /// m_EventId is fixed at construction.
        /// </summary>
        public TbResultCode m_Result;
        /// <summary>
        /// 描述
        /// </summary>
        public string m_Description;
        /// <summary>
        /// 发生事件的上下文
        /// </summary>
        public object m_Context;
        /// <summary>
        /// 发生事件时相应的数据
        /// </summary>
        public object m_Data;

        /// <summary>
        /// Sets only the event id; the result, description, context and data keep their default
        /// values until the sender assigns them.
        /// </summary>
        public TBEventArgs(int eventId)
        {
            m_EventId = eventId;
        }
    }
}
