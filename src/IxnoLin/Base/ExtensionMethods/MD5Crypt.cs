using System.Security.Cryptography;

namespace IxnoLin.Base.ExtensionMethods
{
	public class MD5Crypt
	{
        /// <summary>
        /// The 16-byte MD5 digest of the input.
        /// </summary>
        public byte[] Hash(byte[] input)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(input);
            }
        }
    }
}
