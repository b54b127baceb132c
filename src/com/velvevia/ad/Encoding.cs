/*
 * UTF-8 helpers for chars, char arrays, strings and byte arrays, matching the
 * IxnoLin.Base.ExtensionMethods.Encoding helpers call for call.
 */
using System.Text;

namespace com.velvevia.ad
{
	public static class Encoding
	{
        public static byte[] ToUTF8(this char c)
        {
            // A lone surrogate char cannot form a UTF-8 sequence on its own, so it is encoded as
            // the bytes of the replacement character.
            return UTF8Encoding.UTF8.GetBytes(new char[] { c });
        }

        public static byte[] ToUTF8(this char[] c)
        {
            return UTF8Encoding.UTF8.GetBytes(c);
        }

        public static byte[] ToUTF8(this char[] c, int index, int count)
        {
            return UTF8Encoding.UTF8.GetBytes(c, index, count);
        }

        public static byte[] ToUTF8(this string s)
        {
            return UTF8Encoding.UTF8.GetBytes(s);
        }

        public static byte[] ToUTF8(this string s, int index, int count)
        {
            return UTF8Encoding.UTF8.GetBytes(s.Substring(index, count));
        }

        public static string FromUTF8(this byte[] b)
        {
            // A null array makes GetChars throw ArgumentNullException.
            return new string(UTF8Encoding.UTF8.GetChars(b));
        }

        public static string FromUTF8(this byte[] b, int index, int count)
        {
            return new string(UTF8Encoding.UTF8.GetChars(b, index, count));
        }
    }

}
