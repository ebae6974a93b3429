/*
 * Each frame, stretches a three-part rope between ropeTop and platformTop, optionally turning
 * ropeTop to face the platform.
 */
using UnityEngine;

public class PlatformRope : MonoBehaviour {

	public Transform platformTop;
	public Transform ropeTop;
	public Transform ropeMiddle;
	public Transform ropeBottom;

	private float distance;

	private float valueMid = 1.04f;
	private float valueBot = -1.6049f;

	public bool rotate = true;
	// Use this for initialization
	void Start () {
	
		distance = Vector2.Distance(ropeTop.position,platformTop.position);
	}
	
	// Update is called once per frame
	void Update () {

		distance = Vector2.Distance(ropeTop.position,platformTop.position);

		if(rotate)
			ropeTop.FaceObject(platformTop.position);

		// The middle scale is the distance over valueMid: a distance of 2.08 gives a y-scale of 2.
		ropeMiddle.localScale = new Vector2(1f,distance/valueMid);
		// valueBot is negative, so the bottom piece sits below the top: a distance of 3.2098 puts
		// it at local y -2.
		ropeBottom.localPosition = new Vector3(0,distance/valueBot,-0.01f);
	}
}
