/*
 * Contract for objects that expose one parameterless, result-free Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
