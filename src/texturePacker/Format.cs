/*
 * Two pixel formats with explicit values, so int casts give 4 and 3.
 */
namespace texturePacker {
	public enum Format {
		RGBA8888 = 4,
		RGBA888 = 3
	}
}
