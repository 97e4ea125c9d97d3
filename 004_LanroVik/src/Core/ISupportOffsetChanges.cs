/*
 * Contract for receiving horizontal and vertical offsets through separate calls.
 */
namespace LanroVik.Core
{
    public interface ISupportOffsetChanges
    {
        void HorizontalOffsetChanged(double offset);

        void VerticalOffsetChanged(double offset);
    }
}
