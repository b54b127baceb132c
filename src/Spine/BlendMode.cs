/*
 * Four blend modes, members numbered zero to three in declaration order.
 */
namespace Spine {
	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
