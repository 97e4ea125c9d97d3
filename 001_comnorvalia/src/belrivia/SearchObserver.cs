/*
 * Callback for a finished search; unlike the notifier, it receives no context.
 */
namespace com.norvalia.belrivia
{
	public interface SearchObserver
	{
		void onSearchDone(int result, string description);
	}
}
