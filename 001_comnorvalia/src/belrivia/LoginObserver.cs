/*
 * Callback with separate entries for a manual login finishing and an automatic login finishing.
 */
namespace com.norvalia.belrivia
{
    using com.norvalia.common;
	public interface LoginObserver
	{
		void onLoginDone(com.norvalia.common.TbResultCode result, string description, object context);

        void onAutoLoginDone(com.norvalia.common.TbResultCode result, string description, object context);
	}
}
