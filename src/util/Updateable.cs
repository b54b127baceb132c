/*
 * Contract for objects that expose one parameterless Update method with no result.
 */
namespace util
{
	public interface Updateable
	{
		void Update ();
	}
}
