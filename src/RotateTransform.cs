/*
 * On Start, rotates the object by the rotation amount set in the Inspector, using the set time,
 * delay, easing and looping. StopRunning later switches that tween on or off.
 */
using UnityEngine;
using System.Collections;

public class RotateTransform : MonoBehaviour {

	public float time;
	public float delay;
	public iTween.EaseType easeType;
	public iTween.LoopType loopType;
	public Vector3 rotation;
	void Start(){
		Hashtable args=new Hashtable();
		
		args.Add("easeType",easeType);
		args.Add("loopType",loopType);
		args.Add("amount",rotation);
		args.Add("time",time);
		args.Add("delay",delay);
		iTween.RotateBy(gameObject,args);
		
	}	

	/// <summary>
	/// Sets the running flag of the iTween attached to this object. If no iTween is attached, it
	/// re-enables this component instead.
	/// </summary>
	public void StopRunning(bool isRunning)
	{
		if(null != gameObject.GetComponent<iTween>())
		{
			gameObject.GetComponent<iTween>().isRunning = isRunning;
		}
		else
		{
			gameObject.GetComponent<RotateTransform>().enabled = true;
		}
	}
}
