using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// Asks the server for its time (mtop.common.getTimestamp) and keeps the difference to the
    /// local clock in Tools.MillisecondsTimeGap, which every signed request and login uses.
    /// </summary>
    public class TimeStampGetter : BaseService
    {
        public void FetchData(object context)
        {
            ApiRequest req = new ApiRequest(new TimeStampGetterConnHelper());
            req.registerObserver(this);
            req.SendApiRequest(context);
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> requestResult)
        {
            if (requestResult != null && requestResult.ContainsKey(RESULT_DATA) && requestResult[RESULT_DATA] is long)
            {
                long serverTime = (long)requestResult[RESULT_DATA];
                if (serverTime > 0)
                {
                    Tools.MillisecondsTimeGap = serverTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                }
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, requestResult);
        }
    }
}
