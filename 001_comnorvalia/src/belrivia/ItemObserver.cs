/*
 * Callback for a finished item thumbnail fetch, identified by an id.
 */
using System.IO;
namespace com.norvalia.belrivia
{
	public interface ItemObserver
	{
		void onFetchItemThumbnailDone(int id, int result, string description, System.IO.Stream pic, object context);
	}
}
