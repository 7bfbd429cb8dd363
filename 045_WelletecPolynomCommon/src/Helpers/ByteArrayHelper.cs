/*
 * Joins two byte arrays into a new array, treating a null argument as empty, so the result length
 * is l.Length + r.Length.
 */
namespace Welletec.Polynom.Common.Helpers
{
	public static class ByteArrayHelper
    {
        public static byte[] SumByteArrays(byte[] l, byte[] r)
        {
            if (l == null) l = new byte[0];
            if (r == null) r = new byte[0];

            int llength = l.Length;
            int rlength = r.Length;
            byte[] ret = new byte[llength + rlength];
            for (int i = 0; i < llength; i++)
            {
                ret[i] = l[i];
            }
            for (int i = 0; i < rlength; i++)
            {
                // Right bytes are shifted past the left ones; e.g. l={1,2}, r={3} gives {1,2,3}.
                ret[i + llength] = r[i];
            }
            return ret;
        }
    }
}
