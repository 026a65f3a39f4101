/*
 * Pools zombie instances and, while the game is playing, activates one every zombieSpawnTime
 * seconds ahead of the player's car. Each pooled zombie's index in zombieInstanceList is its id,
 * and zombieIdsNoActive holds the ids free to spawn; AddZombie takes one out, and ids added back
 * make that zombie eligible again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieSpawner : MonoBehaviour 
{
	public static ZombieSpawner instance;

	public GameObject[] zombiePrefabs;

	private List<GameObject> zombieInstanceList = new List<GameObject> ();
	[HideInInspector]
	public List<int> zombieIdsNoActive = new List<int> ();

	private float positionX;

	private int randomNum;
	private int randomId;

	private bool shouldAddZombie;

	private int zombieLeftOrRight;

	private float zombieSpawnTimer;

	private float maxPositionX = 5.5f;
	private float minPositionX = 2.0f;
	private float positionZ = 150.0f;
	private int minNumZombies = 10;
	private float zombieSpawnTime = 3.0f;

	private GameObject zombie;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        zombieSpawnTimer = zombieSpawnTime;
        InitZombies();
    }

    void Update()
    {
		if (GameController.instance.gameState == GameController.GameState.Playing) 
		{
			zombieSpawnTimer -= Time.deltaTime;
			if (zombieSpawnTimer < 0.0f) 
			{
				zombieSpawnTimer = zombieSpawnTime;
				AddZombie ();
			}
		}
    }

	private void InitZombies()
	{
		for (int i = 0; i < zombiePrefabs.Length; i++)
		{
			zombie = GameObject.Instantiate (zombiePrefabs [i]);
			zombie.name = zombiePrefabs [i].name + "_" + zombieInstanceList.Count;

			zombieIdsNoActive.Add (zombieInstanceList.Count);
			zombie.SetActive (false);
			zombieInstanceList.Add (zombie);
		}

		// Tops the pool up to minNumZombies by cycling through the prefabs: with 3 prefabs, passes
		// add 3, 3, 3 and then 1, giving 10; with 10 or more prefabs only the first pass runs.
		if (zombieInstanceList.Count < minNumZombies) 
		{
			while (zombieInstanceList.Count < minNumZombies) 
			{
				for (int i = 0; i < zombiePrefabs.Length; i++) 
				{
					zombie = GameObject.Instantiate (zombiePrefabs [i]);
					zombie.name = zombiePrefabs [i].name + "_" + zombieInstanceList.Count;

					zombieIdsNoActive.Add (zombieInstanceList.Count);
					zombie.SetActive (false);
					zombieInstanceList.Add (zombie);

					if (zombieInstanceList.Count == minNumZombies) 
					{
						break;
					}
				}
			}
		}
	}

	public void AddZombie()
	{
		// Integer Random.Range excludes the upper bound, so the side is 1 or -1 with even odds; x
		// then lies between 2 and 5.5 on either side of x = 0, and z is 150 units ahead of the
		// car.
		zombieLeftOrRight = Random.Range(0, 2) == 1 ? 1 : -1;
		positionX = Random.Range (minPositionX, maxPositionX);

		// With no free ids nothing is spawned, and Update still restarts the timer.
		if (zombieIdsNoActive.Count > 0) 
		{
			randomNum = Random.Range (0, zombieIdsNoActive.Count);
			randomId = zombieIdsNoActive [randomNum];
			zombieIdsNoActive.Remove (randomId);
			zombie = zombieInstanceList [randomId];
			zombie.transform.position = new Vector3 (positionX * zombieLeftOrRight, 0.0f, CarControl.instance.transform.position.z + positionZ);
			zombie.SetActive (true);
		}
	}
}
