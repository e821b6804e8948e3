/*
 * Delays exit: the first quit attempt destroys every active MPMP component, cancels the quit,
 * blocks the main thread for threadSleep seconds, then quits again.
 */
using UnityEngine;
using System.Linq;
using System;

namespace talvirel
{
	public class MPMP_DelayQuit : MonoBehaviour {

		[Tooltip("Little delay (seconds) when closing the app or kill the process to prevent some cleanup problems. On some graphics cards this could be an issue.")]
		public float threadSleep = 1;

		private bool allowQuitting = false;
		private bool isQuiting = false;

		void OnApplicationQuit(){

			if (!isQuiting) {
				isQuiting = true;
			
				MPMP[] allMPMPInstances = FindObjectsOfType<MPMP> ();
			
				allMPMPInstances.ToList ().ForEach (m => {
				
					DestroyImmediate (m);
				});
			}

			// Once allowQuitting is set, the next OnApplicationQuit goes through; threadSleep 1.5
			// sleeps 1500 ms.
			if (!allowQuitting) {
				Application.CancelQuit ();
				System.Threading.Thread.Sleep( (int)Math.Floor(threadSleep*1000) );
				allowQuitting = true;
				Application.Quit ();
			}
		}
	
	}
}
