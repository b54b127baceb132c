/*
 * Extension methods that rotate 32- and 64-bit integers left; the signed overloads reuse the
 * unsigned ones by reinterpreting their bits.
 */
namespace com.velvevia.ad
{
	public static class BitRotate
	{
        public static uint RotateLeft(this uint x, int nBits)
        {
            nBits &= 0x1F;
            return (x << nBits) | (x >> (32 - nBits));
        }

        public static int RotateLeft(this int x, int nBits)
        {
            return (int)RotateLeft((uint)x, nBits);
        }

        public static ulong RotateLeft(this ulong x, int nBits)
        {
            // Masking to 0..63 makes a count of 64 act as 0 and -1 act as 63.
            nBits &= 0x3F;
            return (x << nBits) | (x >> (64 - nBits));
        }

        public static long RotateLeft(this long x, int nBits)
        {
            return (long)RotateLeft((ulong)x, nBits);
        }
    }

}
