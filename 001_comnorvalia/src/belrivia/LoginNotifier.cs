/*
 * Sender side of a completed login, tagged with a request type.
 */
namespace com.norvalia.belrivia
{
    using com.norvalia.common;
	public interface LoginNotifier
	{
		void notifyLoginDone(int reqType, com.norvalia.common.TbResultCode result, string description, object context);
	}
}
