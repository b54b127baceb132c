/*
 * Encrypts strings with AES through a lazily created singleton. The key and IV are fixed strings
 * turned into bytes one per character. Because padding is turned off, the input is padded by hand
 * to a whole number of 16-byte blocks.
 */
using System.Security.Cryptography;
using System.IO;

public class MCrypt
{
    private MCrypt()
    {

    }

    private static MCrypt instance = null;

    public static MCrypt getInstance()
    {
        if (instance == null)
        {
            instance = new MCrypt();
        }

        return instance;
    }

    private string iv = "IV_PLACEHOLDER16";
    private string key = "KEYPLACEHOLDER16";

    /// <summary>
    /// The StreamWriter is disposed before ToArray is called, which flushes the last block through
    /// the CryptoStream into the MemoryStream.
    /// </summary>
    public byte[] Encrypt(string input)
    {
        byte[] encrypted;
        using (AesManaged aes = new AesManaged { Padding = PaddingMode.None })
        {
            aes.Key = StringToAscii(key);
            aes.IV = StringToAscii(iv);

            var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    using (var sw = new StreamWriter(cs))
                    {
                        sw.Write(PadString(input));
                    }
                    encrypted = ms.ToArray();
                }
            }
        }

        return encrypted;
    }

    /// <summary>
    /// Each char becomes one byte, so the byte length equals the string length. Chars above 0x7f
    /// become '?'.
    /// </summary>
    public static byte[] StringToAscii(string s)
    {
        var retval = new byte[s.Length];
        for (int ix = 0; ix < s.Length; ++ix)
        {
            var ch = s[ix];
            if (ch <= 0x7f) retval[ix] = (byte)ch;
            else retval[ix] = (byte)'?';
        }
        return retval;
    }

    private string PadString(string source)
    {
        char paddingChar = ' ';
        int size = 16;
        // Padding is counted in UTF-8 bytes, matching what StreamWriter writes. Input that is
        // already a whole number of blocks still gets a full 16 spaces: for example, "hello" is 5
        // bytes and gets 11 spaces, while a 16-byte input gets 16.
        int x = System.Text.Encoding.UTF8.GetByteCount(source) % size;
        int padding = size - x;

        for (int i = 0; i < padding; i++)
        {
            source += paddingChar;
        }

        return source;
    }
}
