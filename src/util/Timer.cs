using UnityEngine;

namespace util
{
	/// <summary>
	/// Counts Time.deltaTime while running and calls completeTimerHandler each time seconds pass,
	/// once or repeatedly. It ticks only while it is in a GlobalScene's updateables.
	/// </summary>
	public class Timer : Updateable
	{
		public float seconds;
		public object data;
		public event TimerCompleteHandler completeTimerHandler;
		private bool repeat;
		private bool running;
		private float elapsed;

		// The one-argument form repeats and waits for start(), as the bird-house eyes use it.
		public Timer (float seconds) : this (seconds, true, false)
		{
		}

		public Timer (float seconds, bool repeat, bool start = true)
		{
			this.seconds = seconds;
			this.repeat = repeat;
			running = start;
		}

		/// <summary>
		/// A one-shot timer stops before its handler runs, so the handler may reset and start it
		/// again. A repeating one keeps the time beyond seconds for the next round.
		/// </summary>
		public void Update ()
		{
			if (!running) {
				return;
			}
			elapsed += Time.deltaTime;
			if (elapsed < seconds) {
				return;
			}
			if (repeat) {
				elapsed -= seconds;
			} else {
				running = false;
				elapsed = 0;
			}
			if (completeTimerHandler != null) {
				completeTimerHandler ();
			}
		}

		public void start ()
		{
			running = true;
		}

		public void pause ()
		{
			running = false;
		}

		public void reset ()
		{
			elapsed = 0;
		}

		public bool isRuning ()
		{
			return running;
		}

		// Stops the timer, drops its handlers and takes it out of the scene's updateables.
		public void Dispose (GlobalScene scene)
		{
			running = false;
			completeTimerHandler = null;
			if (scene != null) {
				scene.RemoveUpdateable (this);
			}
		}
	}
}
