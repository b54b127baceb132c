/*
 * Three texture wrap modes, numbered zero to two in declaration order.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
}
