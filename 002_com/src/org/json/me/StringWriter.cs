/*
 * In-memory character writer over a StringBuilder, offering Writer-style calls. Close and Flush do
 * nothing, so getString works at any point, even after Close.
 */
namespace org.json.me
{
    using System.Text;

    public class StringWriter
    {
        private StringBuilder buf;

        public StringWriter()
        {
            this.buf = new StringBuilder();
        }

        public StringWriter(int initialSize)
        {
            this.buf = new StringBuilder(initialSize);
        }

        public void Close()
        {
        }

        public void Flush()
        {
        }

        public virtual string getString()
        {
            return this.buf.ToString();
        }

        public void Write(char[] cbuf, int off, int len)
        {
            this.buf.Append(cbuf, off, len);
        }

        public void Write(string str)
        {
            this.buf.Append(str);
        }

        public void Write(char cbuf)
        {
            this.buf.Append(cbuf);
        }

        /// <summary>
        /// Appends the decimal text of the number, not the character with that code: Write(65) adds
        /// "65".
        /// </summary>
        public void Write(int ibuf)
        {
            this.buf.Append(ibuf);
        }

        /// <summary>
        /// Takes a start index and a character count within str, as the char-array overload does.
        /// </summary>
        public void write(string str, int off, int len)
        {
            this.buf.Append(str, off, len);
        }
    }
}
