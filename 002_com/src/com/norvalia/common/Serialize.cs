/*
 * Packs three of the fields into a fixed binary layout with BinaryWriter and reads them back in
 * the same order, logging and swallowing any exception.
 */
using System;
using System.IO;

namespace com.norvalia.common
{
    public class Serialize
    {
        private int member1;
        private long member2;
        private string member3;
        private bool member4;

        public Serialize()
        {

        }

        public Serialize(int m1, long m2, string m3, bool m4)
        {
            member1 = m1;
            member2 = m2;
            member3 = m3;
            member4 = m4;
        }

        public virtual byte[] serialize()
        {
            // Stays null when writing throws, so a caller can get null back instead of bytes.
            byte[] buf = null;

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            try
            {
                // The layout is a 4-byte int, an 8-byte long, then a 1-byte bool, 13 bytes in all,
                // and deserialize must read in exactly this order.
                bw.Write(member1);
                bw.Write(member2);
                bw.Write(member4);

                buf = ms.ToArray();

                bw.Close();
                ms.Close();
            }
            catch(Exception e)
            {
                LogMgr.log(1, e.StackTrace);
            }

            return buf;
        }

        public virtual void deserialize(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                // Data shorter than 13 bytes makes a read throw, which is logged; any fields read
                // before that keep their new values.
                member1 = br.ReadInt32();
                member2 = br.ReadInt64();

                member4 = br.ReadBoolean();

                br.Close();
                ms.Close();
            }
            catch(Exception e)
            {
                LogMgr.log(1, e.StackTrace);
            }
        }
    }
}
