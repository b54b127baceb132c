/*
 * Kinds of attachment, as four lowercase enum members starting at zero.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, weightedmesh
	}
}
