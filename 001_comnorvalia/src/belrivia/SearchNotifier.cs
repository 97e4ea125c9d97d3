/*
 * Registry for search observers that also broadcasts a finished search.
 */
namespace com.norvalia.belrivia
{
	public interface SearchNotifier
	{
		void registerObserver(SearchObserver obs);
		void removeObserver(SearchObserver obs);
		void notifySearchDone(int result, string description, object context);
	}
}
