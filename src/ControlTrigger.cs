/*
 * Event targets for back, previous and next controls. Paging goes to the current channel only if
 * one exists, and GoBack only logs.
 */
using UnityEngine;

public class ControlTrigger : MonoBehaviour {

	public void GoBack() {
        Debug.Log("GoBack Enter!");

	}

	public void GoPre () {
        if (null != IChannel.Current) {
            IChannel.Current.PrePage();
        }
	}

	public void GoNext () {
        if (null != IChannel.Current) {
            IChannel.Current.NextPage();
        }
	}
}
