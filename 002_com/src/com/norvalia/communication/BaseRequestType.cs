/*
 * Defines the reserved base request types, which are values below 100. It also keeps a static
 * registry that maps any key to a feature request type of at least 100. A lookup returns INVALID
 * (-1) for a key that was never registered.
 */
using System;
using System.Collections.Generic;

namespace com.norvalia.communication
{
    public class BaseRequestType
    {
        //此类中为基础请求类型，类型值范围为[0,100)，业务功能类请求类型值应该从100开始，
        //例如：搜索请求应该为 100+0 开始，理財请求应该为 100+100开始这样
        //可通过Register来注册请求类型达到前面的目的，请求类型定义不能重复冲突
        //定义基础请求类型，值小于100
        public const int INVALID = -1;
        public const int BEGIN_PING = 0;
        public const int CHECK_NETWORK_REQ = 1;
        public const int GET_TIMESTAMP_REQ = 2;
        public const int FETCH_PICTUR = 3;
        public const int FETCH_CACHE_DATA = 4;
        public const int SAVE_CACHE_DATA = 5;
        public const int DELETE_CACHE_DATA = 6;
        /// <summary>
        /// Static and shared by all users. Keys compare by their Equals and GetHashCode.
        /// </summary>
        public static Dictionary<Object, int> BaseRequestTypeDict= new Dictionary<Object, int>();
        protected static int MaxTypeNum = 100; // protected是为了让子类可以访问

        public static void Register<T>(T key, int value)
        {
            // Register("x", 99) throws, while 100 is accepted. Registering an existing key again
            // overwrites its value, and uniqueness across keys is left to callers.
            if (value < MaxTypeNum)
            {
                throw new InvalidOperationException("Base type value must greater than " + MaxTypeNum);
            }
            BaseRequestTypeDict[key] = value;
        }

        /// <summary>
        /// The generic key is boxed to Object, so it matches a registered key only if their values
        /// are equal.
        /// </summary>
        public static int GetRequestType<T>(T key)
        {
            if (BaseRequestTypeDict.ContainsKey(key))
                return BaseRequestTypeDict[key];
            return INVALID;
        }

    }//end of BaseRequestType
}
