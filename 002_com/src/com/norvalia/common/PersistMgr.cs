/*
 * Wraps the application-wide isolated storage settings in one lazily created shared instance, so
 * every caller reads and writes the same key/value store. The string constants are the short keys
 * under which values are kept. load returns the stored object, or an empty string when the key is
 * absent. store overwrites an existing key, delete removes one key, and DeleteAll clears the whole
 * store. Values come back as Object, so callers cast them to the type they stored.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace com.norvalia.common
{
    public class PersistMgr
    {

        /// <summary>
        /// Assigned once in the constructor; every read, write and delete in this class goes
        /// through it.
        /// </summary>
        private IsolatedStorageSettings ISS;
        private static PersistMgr m_instance;

        /// <summary>
        /// Each key names one slot in the store, and storing under a key again overwrites its
        /// value, so two constants must not share a string.
        /// </summary>
        public const String PK_OPERATIONHINTSTR= "OHS";//操作提示名称keys
	    public const String PK_OPERATIONHINTURL= "OHU";
	    public const String PK_SEARCHKEYWORD="SK";//搜索关键词keys
	    public const String PK_SID="SID";//全局的SID key
        public const String PK_LOGINUSERNAME="LUN";//username
        public const String PK_LOGINPASSWORD="LPW";//password
        public const String PK_LOGINPASSWORDSIZE="LPS";//password size
        public const String PK_LOGAUTO="LA";//auotlog
        public const String PK_LOGIN_TOKEN = "TOKEN";//手机端callback token
        public const String PK_LOGIN_MODULUS = "MODULUS";//手机端callback modulus
        public const String PK_LOGIN_EXPONENT = "EXPONENT";//手机端callback exponent
        public const String PK_IMEI="IMEI";//设备注册后返回的IMEI
        public const String PK_IMSI = "IMSI";//设备注册后返回的IMSI
        public const String PK_MPCHARGE_NUMBER="MPCM";//手机充值账号
        public const String PK_MPCHARGE_VALUE="MPCV";//手机充值价格
        public const String PK_CONNTYPE="CONNTYPE";//当前接入方式
        public const String PK_DATE="DATE";//日期
	    public const String PK_LOGIN="LOGIN";//登录判定 
	    public const String PK_FIRSTOPEN="FIRSTOPEN";//首次打开判定 
	    public const String PK_LOGINECODE="LOGINECODE";//登录信息
	    public const String PK_CURRENTVERSION="CURRENTVERSION";//当前版本

        /// <summary>
        /// With no access modifier the constructor is private, so instances come only from
        /// getInstance.
        /// </summary>
        PersistMgr()
        {
            ISS = IsolatedStorageSettings.ApplicationSettings;
        }

        /// <summary>
        /// 単例
        /// </summary>
        public static PersistMgr getInstance()
        {
            // The instance is created on the first call, and later calls return that same
            // instance.
            if (m_instance != null)
                return m_instance;
            else
            {
                m_instance = new PersistMgr();
                return m_instance;
            }
        }

        public virtual bool hasKey(String key)
        {
            return ISS.Contains(key);
        }

        /**
         * lookup the value of the key
         */
        public virtual Object load(String key)
        {
            // TryGetValue sets this to default when it misses, so the miss branch resets it to "".
            // Callers therefore get "" for an absent key and must check for it before casting.
            Object strRet="";
            try
            {
                if (ISS.TryGetValue(key, out strRet))
                    return strRet;
                else
                {
                    strRet = "";
                }
            }
            catch (IsolatedStorageException isex)
            {
                isex.ToString();
            }
            return strRet;
        }

        public virtual bool store(String key, Object value)
        {
            try
            {
                // Add on a key that is already present throws, so the old entry is removed first.
                // The net effect is an overwrite.
                if (hasKey(key))
                {
                    ISS.Remove(key);
                    ISS.Add(key, value);
                    return true;
                }
                else
                {
                    ISS.Add(key, value);
                    return true;
                }
            }
            catch (IsolatedStorageException isex)
            {
                isex.ToString();
            }
            return true;
        }

        public virtual bool delete(String key)
        {
            try
            {
                // Returns false when the key is absent, so callers can tell a real removal from a
                // no-op.
                if (hasKey(key))
                {
                    ISS.Remove(key);
                    return true;
                }
                else
                    return false;
            }
            catch (IsolatedStorageException isex)
            {
                isex.ToString();
            }
            return false;
        }

        public virtual Boolean DeleteAll()
        {
            // Clears every entry, including those stored under keys that are not listed here. It
            // returns false only when the settings store was never obtained.
            if (ISS != null)
            {
                ISS.Clear();
                return true;
            }
            return false;

        }
    }
}
