/*
 * Filter modes with fixed explicit values, kept when cast to int.
 */
namespace texturePacker
{
	public enum TextureFilter
	{
		MipMap = 9987,
		Nearest = 9728,
		Linear = 9729
	}
}
