/*
 * On Start, reads the path named by this object's iTweenPath and starts a MoveTo along it. The
 * object is first placed at fraction pct of the path. movetopath is false, so the tween does not
 * travel to the path's start first.
 */
using UnityEngine;
using System.Collections;

public class PathTransform : MonoBehaviour {
	public float time;
	public float delay;
	public iTween.EaseType easeType;
	public iTween.LoopType loopType;
	public bool orienttopath;
	public float pct;
	void Start(){
		string pn= gameObject.GetComponent<iTweenPath>().pathName;

	    Vector3[] pathArray=iTweenPath.GetPath(pn);
		Hashtable args=new Hashtable();

		args.Add("path",pathArray);
		args.Add("easeType",easeType);
		args.Add("loopType",loopType);
		args.Add("time",time);
		args.Add("delay",delay);
		args.Add("movetopath",false);
		args.Add("orienttopath",orienttopath);

		iTween.PutOnPath(gameObject,pathArray,pct);
        iTween.MoveTo(gameObject,args);
		// Advances the tween so motion continues from the placed point. Example: time 10 and pct
		// 0.3 give a running time of 3.
		gameObject.GetComponent<iTween>().SetRunningTime(time*pct);
		
	}	


	
}
