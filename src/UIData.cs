/*
 * Attaches one IData item to a button object so click handlers can read it.
 */
using UnityEngine;

public class UIData : MonoBehaviour {

    public IData data;

}
