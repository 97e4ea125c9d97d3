/*
 * Exception for JSON errors; wrapping another exception copies its message and keeps it for
 * getCause, which otherwise returns null.
 */
namespace org.json.me
{
    using System;

    public class JSONException : Exception
    {
        private Exception cause;

        public JSONException(string message) : base(message)
        {
        }

        public JSONException(Exception t) : base(t.Message)
        {
            this.cause = t;
        }

        public virtual Exception getCause()
        {
            return this.cause;
        }
    }
}
