/*
 * Keeps a store name and an opened flag, and otherwise does no storage work: open records the name
 * and sets the flag, close clears the flag, getCount gives -1, hasNext gives false, encode and
 * decode give null, and releaseEnum and removeAll do nothing. The virtual members are the points a
 * subclass overrides.
 */
namespace com.norvalia.belrivia
{
    /// <summary>
    /// 本地存储的空实现
    /// </summary>
    public class RmsStore
    {
        public const char delim = ';'; 

        /// <summary>
        /// 保存一条数据 
        /// </summary>
        protected internal string storeName;
        /// <summary>
        /// 保存缩略图
        /// </summary>
        protected internal ThumbRmsStore thumbRS;
        /// <summary>
        /// RMS打开标识位
        /// </summary>
        protected internal bool m_bOpened;
        /// <summary>
        /// 关闭RMS store，只清除打开标识位。
        /// </summary>
        public virtual bool close()
        {
            m_bOpened = false;
			return true;
        }
        /// <summary>
        /// 根据具体的rms名打开一个rms，只记录名称并设置打开标识位。
        /// </summary>
        public virtual bool open(string strName)
        {
            // While the store is already opened, open returns true and keeps the earlier name, so
            // close must come first to switch to another name.
            if (m_bOpened)
            {
				return true;
			}
            storeName = strName;

            m_bOpened = true;

            return true;
        }

        /// <summary>
        /// 获取当前存储的数组大小
        /// </summary>
        public virtual int getCount()
        {
            return -1;
        }
        /// <summary>
        /// 当前存储枚举器是否有下一个值
        /// </summary>
        public virtual bool hasNext()
        {
            return false;
        }
        /// <summary>
        /// 释放当前存储枚举器
        /// </summary>
        public virtual void releaseEnum()
        {

        }

        protected internal virtual sbyte[] encode(string value)
        {
            sbyte[] code = null;

            return code;
        }

        protected internal static string decode(sbyte[] data)
        {
            string value = null;

            return value;

        }

        public virtual void removeAll()
        {

        }

    }
}
