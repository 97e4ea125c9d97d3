/*
 * Callback contract for reporting a finished feedback request with its result.
 */
namespace com.norvalia.belrivia
{
	public interface FeedBackNotifier
	{
		void notifyFeedBackDone(int reqType, int result, string description, object context);
	}
}
