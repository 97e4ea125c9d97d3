/*
 * Registry for HTTP request observers that also broadcasts each finished request's type and
 * result.
 */
namespace com.norvalia.common
{
    public interface HttpRequestNotifier
    {
        void registerObserver(HttpRequestObserver obs);
        void removeObserver(HttpRequestObserver obs);

        void notifyHttpRequestDone(int reqType, TbResultCode result, string description, object context);
    }
}
