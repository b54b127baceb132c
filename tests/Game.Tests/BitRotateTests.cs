using IxnoLin.Base.ExtensionMethods;
using Xunit;

public class BitRotateTests
{
	[Fact]
	public void RotateWrapsTheHighBitAround()
	{
		Assert.Equal(0x00000003u, 0x80000001u.RotateLeft(1));
		Assert.Equal(0x80000001u, 0x00000003u.RotateRight(1));
		Assert.Equal(0x12345678u, 0x12345678u.RotateLeft(32));
	}
}
