/*
 * Observer registry that also broadcasts finished thumbnail fetches, passing the picture as a
 * Stream.
 */
using System.IO;
namespace com.norvalia.belrivia
{
	public interface ItemNotifier
	{
		void registerObserver(ItemObserver obs);
		void removeObserver(ItemObserver obs);
		
		void notifiyFetchThumbnailDone(int result, string description, System.IO.Stream pic, object context);
	}
}
