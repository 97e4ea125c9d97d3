namespace com.norvalia.common
{
    /// <summary>
    /// The signature mirrors notifyHttpRequestDone, so a notifier can forward its arguments
    /// unchanged.
    /// </summary>
    public interface HttpRequestObserver
    {
        /**
	         * 消息回调默认方法
	         *
	         * @param reqType 请求类型
	         * @param result 请求结果
	         * @param description 请求结果的文字描述
	         * @param context 请求的执行上下文
	         */

        void onHttpRequestDone(int reqType, TbResultCode result, string description, object context);
    }
}
