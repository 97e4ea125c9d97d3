/*
 * Enumerates connection kinds, from None (0) to Unknown (6).
 */
namespace com.norvalia.communication
{
    public enum NetworkType
    {
        None = 0,
        Cellular = 1,
        Celluar_3G = 2,
        Celluar_2G = 3,
        Ethernet = 4,
        Wifi = 5,
        Unknown = 6,
    }

}
