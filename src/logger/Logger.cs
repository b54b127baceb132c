/*
 * A singleton that writes log lines in debug builds on the main thread through globalScene;
 * globalScene must be set before the first DebugLog call.
 */
using UnityEngine;

namespace logger
{
		public class Logger
		{
				private Logger ()
				{
				}

				private static Logger instance = null;

				public GlobalScene globalScene {
						get;
						set;
				}

				public static Logger GetInstance ()
				{
						if (instance == null) {
								instance = new Logger ();
						}
						return instance;
				}

				public void DebugLog (string text)
				{
						globalScene.RunOnMainThread (new GlobalScene.Runnable (() => {
								// Checked inside the runnable, so non-debug builds drop the text
								// on the main thread.
								if (Debug.isDebugBuild) {
										Debug.Log (text);
								}
								return;
						}));	
				}
		}
}
