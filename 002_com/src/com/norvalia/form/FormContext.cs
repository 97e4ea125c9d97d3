namespace com.norvalia.form
{
    /// <summary>
    /// State shared by the forms; isUVCount is set once the unique-visitor count has been sent.
    /// </summary>
    public class FormContext
    {
        public static bool isUVCount;
    }
}
