/*
 * Two-value enum naming a vertical direction: top or bottom.
 */
namespace DorviNix.MoControls
{
    public enum DirectionState
    {
        Top,
        Bottom,
    }
}
