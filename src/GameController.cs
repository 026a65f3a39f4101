using UnityEngine;

// This class holds the state of the run and places the car selected on the car shop
public class GameController : MonoBehaviour 
{
	public static GameController instance;

	public enum GameState
	{
		Playing,
		GameOver
	}

	// The run is on from the start
	public GameState gameState = GameState.Playing;
	// Car prefabs, named as the car shop names them
	public GameObject[] carPrefabs;

	void Awake()
	{
		instance = this;

		// The car selected on the car shop, the first one when none is saved or none matches
		string carSelected = GameData.GetCharacterSelected();
		GameObject carPrefab = carPrefabs [0];
		foreach (GameObject car in carPrefabs) 
		{
			if (car.name == carSelected) 
			{
				carPrefab = car;
			}
		}

		// Place the car
		Instantiate (carPrefab);
	}

	void Start()
	{
		// Point the rear mirror canvas at its camera
		if (SecondCameraCanvas.instance != null) 
		{
			SecondCameraCanvas.instance.SetRearMirroBorder ();
		}
	}
}
