/*
 * Extension methods that convert chars, char arrays and strings to UTF-8 bytes and back, through
 * the shared UTF8Encoding.UTF8 instance, with no byte-order mark in the output.
 */
using System.Text;

namespace IxnoLin.Base.ExtensionMethods
{
	public static class Encoding
	{
        public static byte[] ToUTF8(this char c)
        {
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
            // Substring throws if index and count fall outside the string, before any encoding is
            // done.
            return UTF8Encoding.UTF8.GetBytes(s.Substring(index, count));
        }

        public static string FromUTF8(this byte[] b)
        {
            // Malformed byte sequences decode to the replacement character U+FFFD instead of
            // throwing.
            return new string(UTF8Encoding.UTF8.GetChars(b));
        }

        public static string FromUTF8(this byte[] b, int index, int count)
        {
            return new string(UTF8Encoding.UTF8.GetChars(b, index, count));
        }
    }

}
