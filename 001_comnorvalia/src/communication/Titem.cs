/*
 * Plain JSON-mapped shapes: Titem pairs a status with code and message and a response carrying a
 * token, distance and angle.
 */
using Newtonsoft.Json;


namespace com.norvalia.communication
{
    public class Titem
    {
        public status status { get; set; }
        public response response { get; set; }

    }

    public class status
    {
        public int code { get; set; }
        public string message { get; set; }
    }
    public class response
    {
        public string token { get; set; }
        public int distance { get; set; }
        public int angle { get; set; }
    }


}
