/*
 * Builds the channel and device parameters sent with startup and login requests, and keeps
 * statistics markers in persistent storage through PersistMgr. The device id is the platform's
 * DeviceUniqueId in Base64. When that is unavailable, a synthetic id is built from six characters
 * of platinfo plus a time-seeded code. bPCount reads the first-open flag and the last stored day,
 * then calls connectService. Only when that call reports success does it set FormContext.isUVCount
 * and record the current day and the flag. Stored values live under the keys "IMEI", "IMSI",
 * "FIRSTOPEN", "DATE" and "LOGIN", and a missing key reads back as an empty string.
 */
using com.norvalia.form;
using com.norvalia.MD5;
using com.norvalia.belrivia;
using Microsoft.Phone.Info;
using System;
using System.IO;
using System.Text;
using System.Windows;

/***
 * 内容：负责构建Taobao的基础参数，如设备唯一标识(UserId)，TTID(渠道号)等等。
 */
namespace com.norvalia.common
{
    public class SystemParams
    {
        /// <summary>
        /// Created on the first getInstance call and returned on every later call.
        /// </summary>
        private static SystemParams systemParams;

        /// <summary>
        /// The local variable of the same name in getIMSIParam hides this field there.
        /// </summary>
        internal static string[] imsis = { "IMSI", "com.sonyericsson.imsi",
            "phone.imsi",
            "com.nokia.IMSI", "com.nokia.mid.imsi",
            "com.siemens.imsi", "com.motorola.IMSI",
            "com.samsung.imsi", "system.imsi",
            "com.lg.imsi" };

        internal static string[] imeis = { "IMEI", "com.sonyericsson.imei",
            "phone.imei",
            "com.nokia.IMEI", "com.nokia.mid.imei",
            "com.siemens.imei", "com.motorola.IMEI",
            "com.samsung.imei", "system.imei",
            "com.lg.imei" };

        /// <summary>
        /// Its first six characters prefix every synthetic device id, and getPlatform caps it at 64
        /// characters.
        /// </summary>
        internal static string platinfo = "SunMicrosystem_wtk";

        internal static string encoding = "GBK";

        private static String version = "*";

        // 检查时间
        internal static string year_month_day;

        public static SystemParams getInstance()
        {
            if (systemParams == null)
            {
                systemParams = new SystemParams();
            }
            return systemParams;
        }

        public virtual String getVersion()
        {
            return version;
        }


        /// <summary>
        /// The fallback id is rebuilt from the clock on each call, so it differs between calls and
        /// between runs.
        /// </summary>
        public static string GetDeviceUIdParam()
        {
            byte[] uidBytes = null;
            Object nIMSIObj;
            if (Microsoft.Phone.Info.DeviceExtendedProperties.TryGetValue("DeviceUniqueId", out nIMSIObj))
            {
                uidBytes = (byte[])nIMSIObj;
            }

            if (uidBytes != null)
            {
                return Convert.ToBase64String(uidBytes);
            }
            else
            {
                return getIMSIParam();
            }
        }


        /// <summary>
        /// 获取IMSI信息
        /// </summary>
        /// <returns></returns>
        public static string getIMSIParam()
        {
            // The local starts empty, so the branch below always runs and every call returns a
            // freshly generated id.
            String imsis = "";

            if (imsis == null || "".Equals(imsis))
            {
                imsis = createReplaceIMEI_IMSI();
            }
            return imsis.Replace(' ', '-');

        }

        /// <summary>
        /// 获取IMEI信息
        /// </summary>
        /// <returns></returns>
        public static string getIMEIParam()
        {
            // Same as getIMSIParam: the local is always empty, so each call generates a new
            // synthetic id.
            String imeis = "";

            if (imeis == null || "".Equals(imeis))
            {
                imeis = createReplaceIMEI_IMSI();
            }
            return imeis.Replace(' ', '-');

        }

        /// <summary>
        /// 从持久化数据中获取IMEI信息
        /// </summary>
        /// <returns></returns>
        public static String getIMEI()
        {
            String imei = getImeiFromRms();
            // Writes a freshly generated id and reads it back until the store returns a non-empty
            // value; a stored id is reused on later calls.
            while (imei == null || imei.Equals(""))
            {
                writeIMEIToRMS();
                imei = getImeiFromRms();
            }
            return imei.Replace(' ', '-');

        }

        /// <summary>
        /// 从持久化数据中获取IMSI信息
        /// </summary>
        /// <returns></returns>
        public static String getIMSI()
        {
            String imsi = getImsiFromRms();
            // Mirrors getIMEI for the "IMSI" key.
            while (imsi == null || imsi.Equals(""))
            {
                writeIMSIToRMS();
                imsi = getImsiFromRms();
            }
            return imsi.Replace(' ', '-');

        }


        /// <summary>
        /// 记录统计信息到本地持久化数据中
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void writeStatisticsToRMS(String key, Object value)
        {
            // The cast throws InvalidCastException when value is not a string.
            IsolatedStorageHelper.SavePersistFile(key, (String)value);
        }

        /// <summary>
        /// 从持久化数据中，读取统计信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static String getStatisticsFromRms(string key)
        {
            // Convert.ToString turns a null object into an empty string, so a missing key reads as
            // "".
            String value = Convert.ToString(IsolatedStorageHelper.GetPersistFile(key));
            return value;
        }



        public static String GetDeviceName()
        {
            return DeviceStatus.DeviceName;
        }



        /// <summary>
        /// 获取平台信息
        /// </summary>
        /// <returns></returns>
        public static String getPlatform()
        {
            String platform = platinfo;
            // Null or empty becomes ""; anything longer than 64 characters is cut to its first 64.
            if (platform == null || "".Equals(platform))
            {
                platform = "";
            }
            else if (platform.Length > 64)
            {
                platform = platform.Substring(0, 64);
            }
            return platform;
        }

        /// <summary>
        /// 创建虚拟设备ID
        /// </summary>
        /// <returns></returns>
        public static String createReplaceIMEI_IMSI()
        {
            String plat = platinfo;
            StringBuilder sb = new StringBuilder();
            // The prefix is always six characters: empty gives "000000", "abc" is left-padded to
            // "000abc", and "SunMicrosystem_wtk" is cut to "SunMic".
            if (plat == null || "".Equals(plat))
            {
                plat = "000000";
            }
            else if (plat.Length < 6)
            {
                int len = plat.Length;
                String s = "";
                for (int i = 0; i < 6 - len; i++)
                {
                    s += "0";
                }
                plat = s + plat;
            }
            else
            {
                plat = plat.Substring(0, 6);
            }

            // The prefix and the 9-character random code together make a 15-character id.
            return plat + createRandomCode();
        }

        /// <summary>
        /// 随机生成6位英文+数字的字符串，作为IMEI和IMSI的随机构建
        /// </summary>
        /// <returns></returns>
        private static String createRandomCode()
        {

            // Only the date, the seconds and the milliseconds are used below; the hour and the
            // minute do not affect the result.
            DateTime now = DateTime.Now;
            int year = now.Year;
            int month = now.Month;
            int date = now.Day;
            int hour = now.Hour;
            int mini = now.Minute;
            int seconds = now.Second;
            int millines = now.Millisecond;

            String smonth = Convert.ToString(month);
            String sdate = Convert.ToString(date);
            String sseconds = Convert.ToString(seconds);
            String smillines = Convert.ToString(millines);
            smonth = smonth.Length < 2 ? "0" + smonth : smonth;
            sdate = sdate.Length < 2 ? "0" + sdate : sdate;
            sseconds = sseconds.Length < 2 ? "0" + sseconds : sseconds;
            if (smillines.Length < 3)
            {
                // Pads milliseconds to three digits: 5 becomes "005" and 45 becomes "045".
                smillines = smillines.Length < 2 ? "00" + smillines : "0"
                    + smillines;
            }

            StringBuilder longstr = new StringBuilder();
            StringBuilder shortstr = new StringBuilder();

            // The suffix is ssmmm; for example, 7 s and 45 ms give "07045".
            shortstr.Append(sseconds).Append(smillines);
            longstr.Append(year).Append(smonth).Append(sdate).Append(shortstr);

            // The seed string has 13 digits, such as "2024021407045", and exceeds int range; in
            // the default unchecked context the cast keeps only the low 32 bits.
            Random rand = new Random(
                (int)long.Parse(longstr.ToString()));

            String ca = Convert.ToString(rand.Next(), 16);
            int len = ca.Length;
            // Random.Next is non-negative, but a small value gives fewer than four hex digits, so
            // it keeps drawing until at least four are present.
            while (len < 4)
            {
                ca = Convert.ToString(rand.Next(), 16);
                len = ca.Length;
            }

            // Keeps the last four hex digits: "1a2b3c4" gives "b3c4".
            ca = ca.Substring(len - 4, len - (len - 4));
            return ca + shortstr.ToString();
        }

        /// <summary>
        /// 将IMEI写入到持久性存储区中
        /// </summary>
        private static void writeIMEIToRMS()
        {
            // Stores a newly generated id, not one read from the device.
            PersistMgr.getInstance().store("IMEI", getIMEIParam());


        }

        /// <summary>
        /// 从RMS持久化区取IMEI数据
        /// </summary>
        /// <returns></returns>
        private static string getImeiFromRms()
        {
            String value = Convert.ToString(PersistMgr.getInstance().load("IMEI"));

            return value;
        }

        /// <summary>
        /// 将IMSI写入到持久性存储区中
        /// </summary>
        private static void writeIMSIToRMS()
        {
            PersistMgr.getInstance().store("IMSI", getIMSIParam());

        }

        /// <summary>
        /// 从RMS持久化区取IMSI数据
        /// </summary>
        /// <returns></returns>
        private static string getImsiFromRms()
        {
            String value = Convert.ToString(PersistMgr.getInstance().load("IMSI"));
            return value;
        }

        /// <summary>
        /// 从数据存储区中获取应用第一次打开的标志信息
        /// </summary>
        /// <returns></returns>
        private static String getFirstOpenFromRms()
        {
            String value = Convert.ToString(PersistMgr.getInstance().load("FIRSTOPEN"));
            return value;
        }
        /// <summary>
        /// 记录应用第一次打开的标志记录保存到数据存储区
        /// </summary>
        private static void writeFirstOpenToRms()
        {
            // Any non-empty value marks the app as opened; bPCount checks only for emptiness.
            PersistMgr.getInstance().store("FIRSTOPEN", "firstOpen");
        }

        /// <summary>
        /// 淘宝客户端布点方法
        /// </summary>
        public static void bPCount()
        {
            try
            {
                // Only IOException is caught, so a FormatException from int.Parse on a malformed
                // stored "DATE" escapes to the caller.
                String value = getFirstOpenFromRms();

                int currTime = int.Parse(getCurrtimeFromSystem());
                String dayTime = getdaytimeFromRms();

                String phoneParam = createPhoneParam();
                // phoneParam ends in "clt_act=startup", so appending "1" below sends
                // "clt_act=startup1" for a first launch.
                String url = "http://m.portal.example/syscheck.htm?"
                    + phoneParam;

                // The first-open flag is written only after a successful submit, so a failed first
                // submit is retried as a first launch next time.
                if (value == null || "".Equals(value.Trim()))
                { // 首次登陆
                    bool bPCountResult = connectService(url + "1");

                    if (bPCountResult)
                    {
                        // 提交成功之后，记录时间
                        FormContext.isUVCount = true;
                        WriteDayTimeToRMS();
                        // 写入第一启动标志
                        writeFirstOpenToRms();
                    }
                }
                else
                { // 非首次登陆
                    // With the flag set but no stored day, it submits without the "1" suffix.
                    if (dayTime == null || "".Equals(dayTime.Trim()))
                    {

                        bool bPCountResult = connectService(url);
                        if (bPCountResult)
                        {
                            // 提交成功之后，记录时间
                            FormContext.isUVCount = true;
                            WriteDayTimeToRMS();
                        }
                    }
                    else
                    {
                        int storeTimeInt = int.Parse(dayTime);
                        // 判断时间是否是在一个周期内
                        if (currTime > storeTimeInt)
                        { // 不在一个周期内,提交uv统计
                            
                            bool bPCountResult = connectService(url);
                            if (bPCountResult)
                            {
                                // 提交成功之后，记录时间
                                FormContext.isUVCount = true;
                                WriteDayTimeToRMS();
                            }

                        }

                    }

                }
            }
            catch (IOException e)
            {
                LogMgr.log(1, e.StackTrace);
            }

        }




        /// <summary>
        /// 从系统取当前时间
        /// </summary>
        /// <returns></returns>
        public static String getCurrtimeFromSystem()
        {
            System.Globalization.Calendar cal = new System.Globalization.GregorianCalendar();
            // Builds year, month and day as one number, so 2024-02-14 gives "20240214" and
            // later days always give greater values.
            DateTime now = DateTime.Now;
            year_month_day = "" + (cal.GetYear(now) * 10000 + cal.GetMonth(now) * 100 + cal.GetDayOfMonth(now));
            return year_month_day;
        }

        /// <summary>
        /// 从RMS中读取统计提交间隔时间
        /// </summary>
        /// <returns></returns>
        public static String getdaytimeFromRms()
        {
            String value = Convert.ToString(PersistMgr.getInstance().load("DATE"));
            return value;
        }

        /// <summary>
        /// 将当前时间写入到RMS中
        /// </summary>
        public static void WriteDayTimeToRMS()
        {
            // Also refreshes the year_month_day field through getCurrtimeFromSystem.
            String currTime = getCurrtimeFromSystem();

            PersistMgr.getInstance().store("DATE", currTime);
        }

        /// <summary>
        /// 登录时，记录登录状态写入到RMS中
        /// </summary>
        public static void WriteLoginStateToRMS()
        {
            PersistMgr.getInstance().store("LOGIN", "loginsuccess");
        }

        /// <summary>
        /// 从RMX读取登录状态
        /// </summary>
        /// <returns></returns>
        public static String getLoginStateFromRms()
        {
            String value = Convert.ToString(PersistMgr.getInstance().load("LOGIN"));
            return value;
        }

        /// <summary>
        /// 创建初始化请求携带的参数
        /// </summary>
        /// <returns></returns>
        public static String createPhoneParam()
        {
            // The imsi field is the fixed text "wp7", and the imei field carries the device id
            // from GetDeviceUIdParam. The result differs from createLoginParam only in clt_act.
            String baseparam = "ttid=" + BaseConfigRes.Ttid + "&imei=" + GetDeviceUIdParam()
                + "&imsi=wp7&clt_pmodel=" + GetDeviceName()
                + "&clt_act=startup";
            return baseparam;
        }

        /// <summary>
        /// 登录请求携带的参数
        /// </summary>
        /// <returns></returns>
        public static String createLoginParam()
        {
            // Same fields as createPhoneParam, with clt_act set to "login1".
            String baseparam = "ttid=" + BaseConfigRes.Ttid + "&imei=" + GetDeviceUIdParam()
                + "&imsi=wp7&clt_pmodel=" + GetDeviceName()
                + "&clt_act=login1";
            return baseparam;
        }

        /// <summary>
        /// 发送初始化统计请求
        /// </summary>
        /// <returns></returns>
        public static bool connectService(String url)
        {
            return false;

        }

    }
}
