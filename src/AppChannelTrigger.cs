/*
 * An empty public Invoke method, so wiring it to an event has no effect.
 */
using UnityEngine;

public class AppChannelTrigger : MonoBehaviour {
	public void Invoke() {

	}
}
