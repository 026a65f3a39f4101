/*
 * Singleton that, on request, points its Canvas's world camera at the camera tagged
 * RearMirrorCamera; that camera must exist when this is called.
 */
using UnityEngine;

public class SecondCameraCanvas : MonoBehaviour 
{
	public static SecondCameraCanvas instance;

	private Canvas canvas;

	void Awake()
	{
		instance = this;

		canvas = gameObject.GetComponent<Canvas> ();
	}

	public void SetRearMirroBorder()
	{
		Camera rearMirroCamera = GameObject.FindGameObjectWithTag ("RearMirrorCamera").GetComponent<Camera> ();
		canvas.worldCamera = rearMirroCamera;
	}
}
