namespace com.norvalia.belrivia
{
    /// <summary>
    /// Store of the thumbnails, kept like any other RMS store.
    /// </summary>
    public class ThumbRmsStore : RmsStore
    {
    }
}
