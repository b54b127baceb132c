// Stand-in for the Spine runtime's Event and AtlasPage: named by the runtime's interfaces; no event is fired and no atlas is read here.
namespace Spine
{
	public class Event { }

	public class AtlasPage { }
}
