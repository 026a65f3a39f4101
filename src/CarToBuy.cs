/*
 * Copies a car's name and stats from the CarControl on objCar in Awake so CarShop can read them;
 * unlocked stays true if set in the inspector and otherwise comes from saved data.
 */
using UnityEngine;
using UnityEngine.UI;


public class CarToBuy : MonoBehaviour 
{
	public GameObject objCar;
	private CarControl carControl;

	[HideInInspector]
	public string carName;

	[HideInInspector]
	public float speed;
	[HideInInspector]
	public float handling;
	[HideInInspector]
	public float braking;
	[HideInInspector]
	public float life;

	public int price;
	public bool unlocked;

	void Awake()
	{
		carControl = objCar.GetComponent<CarControl> ();
		carName = objCar.name;

		speed = carControl.maxSpeed;
		handling = carControl.xSpeed;
		braking = carControl.brakeStep;
		life = carControl.life;

		if (!unlocked) 
		{
			unlocked = GameData.GetCarUnloked (carName);
		}
	}
}
