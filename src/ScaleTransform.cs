/*
 * On Start, scales the object to the scale value set in the Inspector over the given time, after
 * the delay, using the chosen easing and looping.
 */
using UnityEngine;
using System.Collections;

public class ScaleTransform : MonoBehaviour {
	public float time;	
	public float delay;
	public iTween.EaseType easeType;
	public iTween.LoopType loopType;
	public Vector3 scale;	
	void Start(){		
		Hashtable args=new Hashtable();

		args.Add("easeType",easeType);
		args.Add("loopType",loopType);
		args.Add("scale",scale);
		args.Add("time",time);
		args.Add("delay",delay);
		iTween.ScaleTo(gameObject,args);

	}	
}
