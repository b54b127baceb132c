/*
 * Extension methods that rotate the bits of 32- and 64-bit integers left or right, so that bits
 * shifted out of one end come back in at the other. The signed overloads reinterpret their bits as
 * unsigned and reuse the unsigned versions.
 */
namespace IxnoLin.Base.ExtensionMethods
{
	public static class BitRotate
	{
        public static uint RotateLeft(this uint x, int nBits)
        {
            // Masking keeps the count in 0..31, so 33 rotates by 1 and -1 rotates by 31, which is
            // one place to the right.
            nBits &= 0x1F;
            // With a count of 0, x >> 32 shifts by 0 in C#, so the result is x unchanged.
            return (x << nBits) | (x >> (32 - nBits));
        }

        public static int RotateLeft(this int x, int nBits)
        {
            return (int)RotateLeft((uint)x, nBits);
        }

        public static ulong RotateLeft(this ulong x, int nBits)
        {
            nBits &= 0x3F;
            return (x << nBits) | (x >> (64 - nBits));
        }

        public static long RotateLeft(this long x, int nBits)
        {
            return (long)RotateLeft((ulong)x, nBits);
        }

        public static uint RotateRight(this uint x, int nBits)
        {
            nBits &= 0x1F;
            return (x >> nBits) | (x << (32 - nBits));
        }

        public static int RotateRight(this int x, int nBits)
        {
            return (int)RotateRight((uint)x, nBits);
        }

        public static ulong RotateRight(this ulong x, int nBits)
        {
            nBits &= 0x3F;
            return (x >> nBits) | (x << (64 - nBits));
        }

        public static long RotateRight(this long x, int nBits)
        {
            return (long)RotateRight((ulong)x, nBits);
        }
    }
}
