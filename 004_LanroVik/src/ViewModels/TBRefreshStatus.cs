/*
 * Two refresh states, Init and ReleaseToRefresh, with no further values.
 */
namespace LanroVik.ViewModels
{
    public enum TBRefreshStatus
    {
        Init,

        ReleaseToRefresh
    }
}
