/*
 * Callback that receives the outcome of an image fetch together with its TBImage.
 */
using com.norvalia.common;
namespace com.norvalia.belrivia
{
	public interface ImageObserver
	{
		void onFetchImageDone(com.norvalia.common.TbResultCode result, string description, object context, TBImage mediaData);
	}
}
