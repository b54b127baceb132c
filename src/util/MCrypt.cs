/*
 * Encrypts a string with AES using fixed key and IV strings. The cipher's own padding is off, so
 * the code pads the text with spaces to whole 16-byte blocks itself.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;



namespace util
{
		public class MCrypt
		{
				string iv = "IV_PLACEHOLDER00";
				string key = "KEY_PLACEHOLDER0";

				private MCrypt ()
				{
				}

				private static MCrypt instance = null;

				public static MCrypt getInstance ()
				{
						if (instance == null) {
								instance = new MCrypt ();
						}
						return instance;
				}

				public byte[] Encrypt (string input)
				{
						byte[] result;
						using (AesManaged aesManaged = new AesManaged()) {
								aesManaged.Padding = PaddingMode.None;
								// One byte per character, so the lengths of the strings set the
								// key and IV sizes; AES takes 16, 24 or 32 key bytes and a 16-byte
								// IV.
								aesManaged.Key = StringToAscii (key);
								aesManaged.IV = StringToAscii (iv);
								ICryptoTransform cryptoTransform = aesManaged.CreateEncryptor (aesManaged.Key, aesManaged.IV);
								using (MemoryStream memoryStream = new MemoryStream()) {
										using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write)) {
												// StreamWriter writes UTF-8. Disposing it flushes
												// the CryptoStream's final block, which must happen
												// before memoryStream is read.
												using (StreamWriter streamWriter = new StreamWriter(cryptoStream)) {
														streamWriter.Write (PadString (input));
												}
												// With no cipher padding, the output is exactly as
												// long as the padded text, e.g. "hi" becomes 16
												// bytes.
												result = memoryStream.ToArray ();
										}
								}
						}
						return result;
				}

				public static byte[] StringToAscii (string s)
				{
						byte[] retval = new byte[s.Length];
						for (int i = 0; i < s.Length; ++i) {
								char ch = s [i];
								if (ch < 128) {
										retval [i] = (byte)ch;
								} else {
										// Every non-ASCII character becomes the same byte, 63.
										retval [i] = 63;
								}
						}
						return retval;
				}

				private string PadString (string source)
				{
						char paddingChar = ' ';
						int size = 16;
						// Counts UTF-8 bytes rather than characters, because bytes are what the
						// writer emits. For example, 20 bytes leave a remainder of 4 and get 12
						// spaces, and a text that is already a multiple of 16 bytes gets a full
						// block of 16 spaces.
						int x = System.Text.Encoding.UTF8.GetByteCount (source) % size;
						int padLength = size - x;

						for (int i = 0; i < padLength; i++) {
								source += paddingChar;
						}
						return source;
				}
		}
}
