/*
 * Presents a record store named by RMS_NAME through read, write, search and record-id methods,
 * with rmsId choosing the record that reads use. getBytes passes the store name and rmsId to
 * rmsRead. getBodyStream and getBodyString build their results from getBytes and return null
 * whenever it yields no bytes. The nested SearchFilter decodes candidate records through the
 * enclosing instance's decode and matches them by case-insensitive prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.IsolatedStorage;
using System.IO;

namespace com.norvalia.common
{
    public class RmsConn
    {
        public static string RMS_NAME = "norvaliaRms";

        /// <summary>
        /// Record read by getBytes. It starts at 1 and changes only through setId.
        /// </summary>
        private int rmsId = 1;

        public RmsConn()
        {
            rmsOpen("norvaliaRms");
        }

        private bool rmsOpen(string strName)
        {
            return true;
        }

        public virtual byte[] getBytes()
        {
            return rmsRead(RMS_NAME, rmsId);
        }

        public virtual System.IO.Stream getBodyStream()
        {
            byte[] data = getBytes();
            if (data == null)
            {
                return null;
            }
            // The stream wraps the returned array directly and starts at position 0.
            MemoryStream o = new MemoryStream(data);
            return o;
        }

        public virtual string getBodyString()
        {
            byte[] data = getBytes();
            if (data == null)
            {
                return null;
            }

            // The whole array is decoded as UTF-8. Any exception during decoding is swallowed and
            // turned into null, the same result as when no bytes exist.
            try
            {
                // Decodes the whole record.
                return Encoding.GetEncoding("utf-8").GetString(data, 0, data.Length);
            }
            catch (System.IO.IOException e)
            {
                return null;
            }
            catch (System.Exception e)
            {
                return null;
            }
        }

        public virtual int getRmsCount()
        {
            rmsOpen(RMS_NAME);
            return 0;
        }

        private byte[] rmsRead(string strName, int id)
        {
            byte[] data = null;
            return data;
        }

        /// <summary>
        /// The whole stream is turned into bytes by Tools.streamToBytes and handed to rmsWrite.
        /// rmsWrite's result is dropped.
        /// </summary>
        public virtual void rmsWStream(System.IO.Stream in_Renamed)
        {
            byte[] buf = Tools.streamToBytes(in_Renamed);
            rmsWrite(buf);
        }

        

        public virtual bool rmsWrite(byte[] data)
        {
            return rmsOpen(RMS_NAME)&&false ;
        }

        public virtual bool rmsWrite(sbyte[] data, int start, int length)
        {
            return rmsOpen(RMS_NAME)&&false ;
        }

        public virtual bool getRms(int id)
        {
            rmsOpen("norvaliaRms");
            return true;
        }

        public virtual bool close()
        {
            return true;
        }

        public virtual bool deleteRecordStore()
        {
            return true;
        }

        /// <summary>
        /// A zero id is ignored, so the previous record stays selected. For example, setId(5)
        /// followed by setId(0) leaves rmsId at 5.
        /// </summary>
        public virtual void setId(int id)
        {
            if (id != 0)
            {
                rmsId = id;
            }
        }

        public virtual int getNextRecordID()
        {
            return 0;
        }

        public virtual int getKeyId(string key)
        {

            return 0;
        }

        public virtual List<String> searchRecordStore(string value_Renamed)
        {
            List<String> array = null;
           

        return array;
        }

       

        public virtual byte[] encode(string value_Renamed)
        {
            byte[] data = null;
            

            return data;
        }

        public virtual string decode(sbyte[] data)
        {
            string value_Renamed = null;
            
            return value_Renamed;
        }
        /// <summary>
        /// Prefix filter over records: a candidate matches when its decoded text, lowercased,
        /// starts with the lowercased search text.
        /// </summary>
        internal class SearchFilter
        {
            private void InitBlock(RmsConn enclosingInstance)
            {
                

                this.enclosingInstance = enclosingInstance;
            }
            public RmsConn Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
            private RmsConn enclosingInstance;
            private string searchText;

            public SearchFilter(RmsConn enclosingInstance, string searchText)
            {
                InitBlock(enclosingInstance);
                // searchText must not be null, since ToLower is called on it here. It is
                // lowercased once, so each match only lowercases the candidate.
                this.searchText = searchText.ToLower();
            }

            public virtual bool matches(sbyte[] candidate)
            {
                // For example, a record decoding to "Shoes" matches search text "sh", but it does
                // not match "oes".
                string valueEntered = Enclosing_Instance.decode(candidate).ToLower();
                if (searchText != null && valueEntered.StartsWith(searchText))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
