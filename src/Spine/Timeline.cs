namespace Spine {
	/// <summary>
	/// Implementations must accept a null events list and skip collecting events in that case.
	/// </summary>
	public interface Timeline {
		/** Applies the timeline to the skeleton.
		 * @param lastTime The time in seconds the skeleton was last updated. Used to determine which keyframes were passed.
		 * @param time The time in seconds the skeleton is being updated to.
		 * @param events If any keyframes are passed, the event keyframes are added to this list. May be null.
		 *           Not all timeline implementations fire events. */
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
