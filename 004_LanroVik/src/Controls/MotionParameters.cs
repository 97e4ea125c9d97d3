/*
 * Fixed motion tuning values, each returned as a literal by a read-only static property: a top
 * speed, a parking speed and a friction factor.
 */
namespace LanroVik.Controls
{
    internal static class MotionParameters
    {
        public static double MaximumSpeed
        {
            get
            {
                return 4000;
            }
        }

        public static double ParkingSpeed
        {
            get
            {
                return 80;
            }
        }

        public static double Friction
        {
            get
            {
                return 0.2;
            }
        }
    }
}
