/*
 * Plain data holders for the login code. LoginImp fills a LoginParam and turns its fields into
 * request parameters, and copies each login outcome into a LoginRecord that it then persists.
 * UpdateDoItem keeps six string properties, all reset to empty strings.
 */
using System;
using com.norvalia.communication;

namespace com.norvalia.belrivia 
{
    public class LoginParam
    {
        public String m_targetUserName = "";
        /// <summary>
        /// LoginImp stores the lowercase RSA-encrypted password here, not an MD5 hash.
        /// </summary>
        public String m_targetMD5PW = "";
        public String m_password = "";
        public String m_checkCodeId = "";
        public String m_checkCode = "";
        public String m_token = "";
        public String m_toptoken = "";
        public String m_appkey = "";
        public String m_imei = "";
        public String m_imsi = "";
        public String m_time = "";
        public String m_ttid = "";
        public String m_pubkey = "";

        /// <summary>
        /// Sets the listed fields back to empty strings; m_password is not among them and keeps its
        /// value.
        /// </summary>
        public void resetParams()
        {
            m_targetUserName = "";
            m_targetMD5PW = "";
            m_checkCodeId = "";
            m_checkCode = "";
            m_token = "";
            m_toptoken = "";
            m_appkey = "";
            m_imei = "";
            m_imsi = "";
            m_time = "";
            m_ttid = "";
            m_pubkey = "";
        }
    }

    public class LoginRecord
    {
        public bool IsAutoLogin;
        public String username = "";
        public String md5PW = "";
        public String token = "";
        public String loginEcode = "";
        /// <summary>
        /// Character count of the password typed into Login, e.g. 8 for an eight-character
        /// password; LoginImp persists it under LPS.
        /// </summary>
        public int passwordsize;
    }

    public class UpdateDoItem
    {
        public string desc { get; set; }
        public string currentver { get; set; }
        public string url { get; set; }
        public string enf { get; set; }
        public string size { get; set; }
        public string isupdate { get; set; }

        /// <summary>
        /// Calling Reset here makes every property start as an empty string rather than null.
        /// </summary>
        public UpdateDoItem()
        {
            Reset();
        }

        public void Reset()
        {
            desc = "";
            currentver = "";
            url = "";
            enf = "";
            size = "";
            isupdate = ""; 
        }

    }
}
