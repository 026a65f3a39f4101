using UnityEngine;

// This class drives the player's car: it speeds up towards its max speed and moves sideways by tilt or touch
public class CarControl : MonoBehaviour 
{
	public static CarControl instance;

	public enum ControlType
	{
		Tilt,
		Touch
	}

	// Car stats, also shown on the car shop
	public float maxSpeed;
	public float xSpeed;
	public float brakeStep;
	public float life;
	// Current speed in m/s
	[HideInInspector]
	public Vector3 speed;
	// Speed gained each second in m/s
	private float acceleration = 5f;
	private ControlType controlType;

	void Awake()
	{
		instance = this;
		controlType = GameData.GetControlType();
	}

	void Update()
	{
		// Only on Play state
		if (GameController.instance.gameState != GameController.GameState.Playing) 
		{
			return;
		}

		// Speed up towards max speed
		speed.z = Mathf.Min (speed.z + acceleration * Time.deltaTime, maxSpeed);

		// Sideways direction from the tilt, or from the half of the screen held
		float direction = 0;
		if (controlType == ControlType.Tilt) 
		{
			direction = Input.acceleration.x;
		} 
		else if (Input.GetMouseButton (0)) 
		{
			direction = (Input.mousePosition.x < Screen.width / 2f) ? -1 : 1;
		}
		speed.x = direction * xSpeed;

		// Move the car
		transform.position += speed * Time.deltaTime;

		// Engine pitch from the speed in km/h
		if (PlayerSoundManager.instance != null) 
		{
			float speedInKmH = speed.z * 3.6f;
			if (speedInKmH < 50f) 
			{
				PlayerSoundManager.instance.UpdatePitchToLow ();
			} 
			else if (speedInKmH < 100f) 
			{
				PlayerSoundManager.instance.UpdatePitchToNormal ();
			} 
			else 
			{
				PlayerSoundManager.instance.UpdatePitchToFast ();
			}
		}
	}
}
