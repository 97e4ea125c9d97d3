/*
 * Static helpers for a Windows Phone app. They cover packaged resources, transient page state kept
 * in PhoneApplicationService, breadth-first search of the visual tree, HTML decoding,
 * percent-encoding of GBK and UTF-8 bytes, hex conversion and delayed callbacks. The methods share
 * no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.IO;
using System.Windows.Media;
using System.Threading;
using System.ComponentModel;
using Microsoft.Phone.Shell;
using System.Globalization;
using System.Windows.Resources;


namespace com.norvalia.common
{
    public class TaoUtils
    {
        /// <summary>
        /// Opens content packaged under "Images/" by relative URI. filename must name an existing
        /// resource for a stream to be returned.
        /// </summary>
        public static Stream GetImage(string filename)
        {
            string strImagesPath = "Images/" + filename;
            Uri resourceURI = new Uri(strImagesPath, UriKind.Relative);
            StreamResourceInfo s = Application.GetResourceStream(resourceURI);
            return s.Stream;
        }
        public static string GetResourceFile(string fileName)
        {
            string assemblyName = "GalroVo";
            string path = "com/norvalia/def/";
            
            // Pack URI into the GalroVo assembly, e.g. "GalroVo;component/com/norvalia/def/a.txt",
            // read whole as text.
            string strImagesPath = assemblyName + ";component/" + path + fileName;
            Uri resourceURI = new Uri(strImagesPath, UriKind.Relative);
            StreamResourceInfo s = Application.GetResourceStream(resourceURI);
            using (StreamReader sr = new StreamReader(s.Stream))
            {
               return sr.ReadToEnd();
            }
        }
        /// <summary>
        /// Stores value in the transient state dictionary that the phone service keeps while the
        /// app is deactivated. When no service or state is available, nothing is stored.
        /// </summary>
        public static void SaveTempKeyValue<T>(string key, T value)
        {
            if (PhoneApplicationService.Current != null && PhoneApplicationService.Current.State!=null)
                PhoneApplicationService.Current.State[key] = value;
        }
        /// <summary>
        /// Returns default(T) when key is absent. The cast throws if the stored value is not a T.
        /// </summary>
        public static T GetTempKeyValue<T>(string key)
        {
            T obj = default(T);
            if (PhoneApplicationService.Current.State.ContainsKey(key))
                obj = (T)PhoneApplicationService.Current.State[key];
            return obj;
        }
        /// <summary>
        /// Breadth-first search below root; root itself is never tested. At each node, children are
        /// checked from the last index to the first, and the first match found is returned. It
        /// returns null when no descendant is a T.
        /// </summary>
        private static T FindChildOfType<T>(DependencyObject root) where T : class
        {
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                for (int i = VisualTreeHelper.GetChildrenCount(current) - 1; 0 <= i; i--)
                {
                    var child = VisualTreeHelper.GetChild(current, i);
                    var typedChild = child as T;
                    if (typedChild != null)
                    {
                        return typedChild;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }


        public static string HtmlDecode(string html)
        {
            string a = System.Net.HttpUtility.HtmlDecode(html);
            // Any "amp;" left after one decoding pass becomes "|", e.g. "&amp;amp;" decodes to
            // "&amp;" and is returned as "&|".
            return a.Replace("amp;", "|");
        }



        /// <summary>  
        /// GBK编码  
        /// </summary>  
        /// <param name="originalString">原始字符串</param>  
        /// <returns>编码后的字符串</returns>  
        public static string StringGBKEncode(string originalString)
        {
            // Every byte, ASCII included, becomes "%" plus two lowercase hex digits. For example,
            // 'A' (0x41) gives "%41".
            byte[] bytes = GBKEncoding.GBKEncoder.ToBytes(originalString);

            StringBuilder builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                builder.AppendFormat("%{0:x2}",b);
            }
            return builder.ToString();
        }

        public static string StringUTF8Encode(string originalString)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(originalString);
            
            StringBuilder builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                // b.ToString("X2") is already a string, so the {0:x} format has no effect and the
                // digits stay uppercase. For example, "é" gives bytes C3 A9 and returns "%C3%A9",
                // unlike the lowercase GBK form.
                builder.AppendFormat("%{0:x}", b.ToString("X2"));
            }
            return builder.ToString();
        }
        /// <summary>
        /// Spaces are removed, then each pair of hex digits becomes one byte. For example, "0A FF"
        /// gives {0x0A, 0xFF}. The output of ByteArrayToHexString is accepted. An odd digit count
        /// throws at the last Substring.
        /// </summary>
        public static byte[] HexStringToByteArray(string s)
        {
            s = s.Replace(" ", "");
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
            {
                buffer[i / 2] = (byte)Convert.ToByte(s.Substring(i, 2), 16);
            }
            return buffer;
        }

        /// <summary>
        /// Each byte becomes two hex digits plus a space, and the result is uppercased. For
        /// example, {0x0A, 0xFF} gives "0A FF ", with a trailing space.
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                sb.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));

            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Sleeps on a worker thread, then runs myMethod in RunWorkerCompleted. When this method is
        /// called from the UI thread, the callback runs back on the UI thread.
        /// </summary>
        public static void DelayExecute(Action myMethod, int delayInMilliseconds)
        {

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (s, e) => { Thread.Sleep(delayInMilliseconds); };
            bw.RunWorkerCompleted += (s, e) =>
            {
                myMethod.Invoke();
            };
            bw.RunWorkerAsync();
        }
        /// <summary>
        /// Returns 0 when parsing fails. The invariant culture fixes '.' as the decimal point and
        /// ',' as the group separator, and exponents are allowed. For example, "1.123E3" gives
        /// 1123.
        /// </summary>
        public static double Str2DoubleParse(String str)
        {
            double price = 0;
            //1.123E3
            double.TryParse(str, NumberStyles.Currency | NumberStyles.Float | NumberStyles.Number, CultureInfo.InvariantCulture, out price);
            return price;
            
        }

    }
}
