/*
 * On Start, tweens this object's color and alpha to the values set in the Inspector over the given
 * time, using the chosen easing and looping.
 */
using UnityEngine;
using System.Collections;

public class ColorTransform : MonoBehaviour {
	public float time;
	public iTween.EaseType easeType;
	public iTween.LoopType loopType;
	public Color newColor;
	public float alpha;
	void Start(){
		Hashtable args=new Hashtable();
		
		args.Add("easeType",easeType);
		args.Add("loopType",loopType);
		args.Add("color",newColor);
		args.Add("time",time);
		args.Add("alpha",alpha);
		
		iTween.ColorTo(gameObject,args);
		
	}	
}
