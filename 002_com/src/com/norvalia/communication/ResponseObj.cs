namespace com.norvalia.communication
{
    /// <summary>
    /// A parsed reply: a JObject for JSON, the text itself for other text, the bytes for images.
    /// </summary>
    public class ResponseObj
    {
        public object data;
    }
}
