/*
 * Reports two one-time counts over HTTP: a first-login count (type 0) and a once-per-day visit
 * count (type 1). startCount records the type and URL source and starts a background thread. Its
 * run loop calls startAutoCount until the matching static flag is set or ten attempts pass. A
 * successful reply comes back through onHttpRequestDone, which sets the flag, writes a marker to
 * Store so later launches skip the request, and notifies registered observers. The request and
 * Store are shared statics set up by getInstance.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using System.Windows;
using System.Threading;

namespace com.norvalia.common
{
    public class StatisticsCount : HttpRequestObserver, StatisticsCountNotifier
    {

        private static StatisticsCount countInstance = null;

        /// <summary>
        /// Set by notifyStatistics and polled by run to end the retry loop. Nothing here resets
        /// them, so they stay true for the rest of the process.
        /// </summary>
        public static Boolean firstLoginState = false;
        public static Boolean uvState = false;

        private List<StatisticsCountObserver> m_obsList;


        private int countType;


        private static HttpRequest request = null;
        private static Store store = null;
        private IStatisticCountUrl statisticUrl =null;
        private Thread bpThread = null;
        /// <summary>
        /// Must run before startAutoCount, because it creates the shared request and store.
        /// </summary>
        public static StatisticsCount getInstance()
        {
            if (countInstance == null)
            {
                countInstance = new StatisticsCount();
            }
            if(null == request)
            {
                request = HttpRequest.getInstance(new StatisticConnHelper());
            }
            if (null == store)
            {
                store = Store.getInstance();
            }
            return countInstance;
        }

        public void startThread()
        {
            bpThread = new Thread(new ThreadStart(run));
            // The count ends with the app, as the phone's threads do.
            bpThread.IsBackground = true;
            bpThread.Start();
        }

        /// <summary>
        /// countUrl is required; startAutoCount asks it for the URL on every attempt.
        /// </summary>
        public void startCount(int type,IStatisticCountUrl countUrl)
        {
            countType = type;
            statisticUrl = countUrl;
            startThread();
        }
        public void stop()
        {
            // Only valid after startThread has run, since bpThread is null before that.
            bpThread.Abort();
            bpThread = null;
        }

        public void startAutoCount(int type)
        {
            
            try
            {
                String url = "";
                switch (type)
                {
                    // 首次登录
                    case 0:
                        url = statisticUrl.getUrl(0);
                        
                        // An empty or missing countlogin entry means the first login has not been
                        // reported yet.
                        String firstLogin = store.getStore("countlogin");
                        if (firstLogin == null || firstLogin.Equals(""))
                        {
                            request.registerObserver(this);
                            request.setRequestType(type);
                            request.excuseRequest(url);
                            request.SendApiRequest();
                        }

                        break;
                    // UV
                    case 1:
                        // Today's date as a yyyyMMdd number. Comparing these numbers orders dates
                        // correctly, so a stored day earlier than today triggers a new report.
                        int paraTime = Convert.ToInt32(getCurrtimeFromSystem());

                        String time = store.getStore("counttime");

                        url = statisticUrl.getUrl(1);
                        if (time == null || "".Equals(time.Trim()))
                        {
                            request.registerObserver(this);
                            request.setRequestType(type);
                            // When no day has been stored, a trailing 1 is appended to the URL; on
                            // later days the URL is used as is.
                            request.excuseRequest(url + "1");
                            request.SendApiRequest();
                        }
                        else
                        {
                            int timeState = Convert.ToInt32(time);
                            if (paraTime > timeState)
                            {
                                request.registerObserver(this);
                                request.setRequestType(type);
                                request.excuseRequest(url);
                                request.SendApiRequest();
                            }
                        }
                        break;
                }

            }catch(Exception e){
                // Any failure, such as a non-numeric counttime entry, ends this attempt silently,
                // and run tries again later.
                e.ToString();
            }

        }


        /// <summary>
        /// type is the count type, 0 or 1. Other values skip the flag and store update but still
        /// notify observers.
        /// </summary>
        public void notifyStatistics(int reqType, TbResultCode result, String description, int type)
        {
            switch (type) {
                case 0:
                    firstLoginState = true;
                    store.writeStore("countlogin", "firstlogin");
                    break;
                case 1:
                    uvState = true;
                    // Storing today's date makes any later UV attempt on the same day skip the
                    // request.
                    store.writeStore("counttime",getCurrtimeFromSystem());
                    break;
            }

            notifyStatisticsCountDone(reqType, result, description, type);
        }

        public void run()
        {
            try
            {
                // Counts attempts: at most ten, with a 30-second pause between them, so the loop
                // gives up after nine pauses, about 4.5 minutes. The flag is checked after each
                // pause, and one attempt is made even if the flag was already set.
                int flag = 0;
                if (countType == 1)
                {
                    do
                    {
                        startAutoCount(countType);
                        flag++;
                        if (flag >= 10)
                        {
                            break;

                        }
                        Thread.Sleep(30000);
                    } while (!uvState);
                }
                else if (countType == 0)
                {

                    do
                    {
                        startAutoCount(countType);
                        flag++;
                        if (flag >= 10)
                        {
                            break;

                        }
                        Thread.Sleep(30000);
                    } while (!firstLoginState);
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }


        /// <summary>
        /// Uses local time from DateTime.Now. Month and day are zero-padded to two digits, so month
        /// 3 and day 7 give the suffix 0307 after the four-digit year.
        /// </summary>
        public static String getCurrtimeFromSystem()
        {
            String date = "";

            DateTime utcTime = DateTime.Now;
            String year = String.Format("{0}", utcTime.Year);
            
            String month = "";
            String day = "";
             if(utcTime.Month<10){
                 month = "0" + utcTime.Month;
            }else{
                month =  utcTime.Month+"";  
            }
            if(utcTime.Day<10){
                day = "0" + utcTime.Day;
            }else{
                day =  utcTime.Day+"";  
            }
            date = year + month + day;
            
            return date;
        }
        public void onHttpRequestDone(int reqType, TbResultCode result, String description, Object context)
        {
            // Failed replies are ignored and the observer stays registered; the retry loop in run
            // sends again.
            if (result == TbResultCode.SUCCESS)
            {
                HttpRequest.getInstance(new StatisticConnHelper()).removeObserver(this);
                // context must be a boxed int, which is read as the count type.
                int type = (int)context;
                notifyStatistics(reqType, result, description,type);
            }

        }

        public void notifyStatisticsCountDone(int reqType, TbResultCode result, String description, Object context)
        {
            if (null == m_obsList)
            {
                return;
            }

            
            // Observers are called from a snapshot, so a callback that registers or removes an
            // observer does not disturb this loop.
            StatisticsCountObserver[] obs = new StatisticsCountObserver[m_obsList.Count];
			
			lock (this) {
                m_obsList.CopyTo(obs);
			}

            int count = obs.Length;
			
		
            for (int i = 0; i < count; i++)
            {
                StatisticsCountObserver o = obs[i];

                LogMgr.log(LogMgr.LOG_INFO, "count: " + count + " call notifier o="
                        + o.GetHashCode() + " i:" + this.GetHashCode());
                o.onStatisticsCountDone(reqType, result, description, context);
            }
			
			obs = null;
			
        }

        public void registerObserver(StatisticsCountObserver obs)
        {
            // Null observers are rejected, and an observer already in the list is not added again.
            if (null == obs)
            {
                LogMgr.log(LogMgr.LOG_ERROR, "null  observer");
                return;
            }

            if (null == m_obsList)
            {
                m_obsList = new List<StatisticsCountObserver>();
            }

            if (!m_obsList.Contains(obs))
            {
                m_obsList.Add(obs);
            }
        }

        public void removeObserver(StatisticsCountObserver obs)
        {
            if (null == m_obsList)
            {
                return;
            }

            // Removing an observer that was never added does nothing.
            if (!m_obsList.Contains(obs))
            {
                return;
            }

            m_obsList.Remove(obs);
        }
    }
}
