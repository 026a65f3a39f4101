using UnityEngine;
using System.Collections.Generic;

// This class handles the road creation and movement
public class RoadGenerator : MonoBehaviour 
{
	// Player transform component, used to move road
	private Transform player;
	// Array of possible road prefabs
	public GameObject[] roadPrefabs;
	// List of road instances
	private List<GameObject> roadInstanceList = new List<GameObject>();
	// Next road type change distance
	private float nextRoadTypeDistance = 1000f;
	// Road type change distance const
	private float nextRoadTypeDistanceConst = 1000f;
	// Current road type
	private RoadTypeConst.RoadType currentRoadType;
	// IDs of roads according to road type
	private List<int> roadIdsCity = new List<int>();
	// IDs of roads according to road type
	private List<int> roadIdsForest = new List<int>();
	// IDs of roads according to road type
	private List<int> roadIdsBeach = new List<int>();
	// Differente roads ard instanced but only the number to be activated at the same time
	private List<int> roadIdsForRandom = new List<int>();
	// Array with roads  current active     
	private int[] roadIdsCurrent = new int[3];
	// how many roads is it be on screen at any moment
	private int numRoadsActive = 3;
	// Flags
	private bool roadMoving;
	private bool roadTypeChanging;
	// Road size
	private float middleRoadPosition;
	private float blockSize;
	private float halfSize;
	private float nextPositionZ;
	// Max and min road dimensions
	private float maxPositionX = 5.5f;
	private float minPositionX = -5.5f;
	private float maxPositionY = 2.0f;
	private float minPositionY = -2.0f;
	// Number of roads for different types
	private int minRoads = 10;


	/// <summary>
	/// Roads are built in Awake so the pools exist before Start and the first Update.
	/// </summary>
	void Awake ()
	{
		// Init roads
		InstantiateRoads();
		InitRoads();
	}

	// Istantiate all road prefabs only for world which we have at least the miminum 
	// ammount of roads per type
	private void InstantiateRoads ()
	{
		GameObject roadInstance;
		Road road;

		// Id of road instance on the road instances array
		int idInstance = 0;
		// Ammount of roads per type
		int roadsCity = 0;
		int roadsForest = 0;
		int roadsBeach = 0;

		// First we instatiate all roads that are already inside our project
		for(int i=0; i<roadPrefabs.Length; i++)
		{
			// Instatiate road
			roadInstance = Instantiate(roadPrefabs[i]);
			// Get Road component
			road = roadInstance.GetComponent<Road>();
			// Add to road lists according to road type
			if(road.roadType == RoadTypeConst.RoadType.City)
			{
				roadInstance.name = "Road_City_" + idInstance;
				roadIdsCity.Add(idInstance);
				roadsCity++;
			} 
			else if(road.roadType == RoadTypeConst.RoadType.Forest)
			{
				roadInstance.name = "Road_Forest_" + idInstance;
				roadIdsForest.Add(idInstance);
				roadsForest++;
			}
			else if(road.roadType == RoadTypeConst.RoadType.Beach)
			{
				roadInstance.name = "Road_Beach_" + idInstance;
				roadIdsBeach.Add(idInstance);
				roadsBeach++;
			}
			// Update id instance array
			idInstance++;

			// Set instance as inactive
			roadInstance.SetActive(false);
			// Save instance on road instaces array
			roadInstanceList.Add(roadInstance);
		}

		// If we don't have minimum number of roads by type, 
		// we will instatiate additional roads from those that are already in project
		if(roadsCity < minRoads)
		{
			// Each pass over all prefabs adds one copy per matching prefab, so the count can pass
			// minRoads; with no prefab of this type the loop never ends.
			while(roadsCity < minRoads)
			{
				foreach(GameObject roadPrefab in roadPrefabs)
				{
					// Instatiate road
					roadInstance = Instantiate(roadPrefab);
					// Get Road component
					road = roadInstance.GetComponent<Road>();
					// Add to road lists according to road type
					if(road.roadType == RoadTypeConst.RoadType.City)
					{
						roadInstance.name = "Road_City_" + idInstance;
						roadIdsCity.Add(idInstance);
						roadsCity++;
						// Update id instance array
						idInstance++;
						// Set instance as inactive
						roadInstance.SetActive(false);
						// Save instance on road instaces array
						roadInstanceList.Add(roadInstance);
					} else 
					{
						// Destroy instance
						Destroy(roadInstance);
					}
				}
			}
		}

		// If we don't have minimum number of roads by type, 
		// we will instatiate additional roads from those that are already in project
		if(roadsForest < minRoads)
		{
			while(roadsForest < minRoads)
			{
				foreach(GameObject roadPrefab in roadPrefabs)
				{
					// Instatiate road
					roadInstance = Instantiate(roadPrefab);
					// Get Road component
					road = roadInstance.GetComponent<Road>();
					// Add to road lists according to road type
					if(road.roadType == RoadTypeConst.RoadType.Forest)
					{
						roadInstance.name = "Road_Forest_" + idInstance;
						roadIdsForest.Add(idInstance);
						roadsForest++;
						// Update id instance array
						idInstance++;
						// Set instance as inactive
						roadInstance.SetActive(false);
						// Save instance on road instaces array
						roadInstanceList.Add(roadInstance);
					} else 
					{
						Destroy(roadInstance);
					}
				}
			}
		}

		// If we don't have minimum number of roads by type, 
		// we will instatiate additional roads from those that are already in project
		if(roadsBeach< minRoads)
		{
			while(roadsBeach < minRoads)
			{
				foreach(GameObject roadPrefab in roadPrefabs)
				{
					// Instatiate road
					roadInstance = Instantiate(roadPrefab);
					// Get Road component
					road = roadInstance.GetComponent<Road>();
					// Add to road lists according to road type
					if(road.roadType == RoadTypeConst.RoadType.Beach)
					{
						roadInstance.name = "Road_Beach_" + idInstance;
						roadIdsBeach.Add(idInstance);
						roadsBeach++;
						// Update id instance array
						idInstance++;
						// Set instance as inactive
						roadInstance.SetActive(false);
						// Save instance on road instaces array
						roadInstanceList.Add(roadInstance);
					} else 
					{
						Destroy(roadInstance);
					}
				}
			}
		}
	}

	// Spawn the first active roads
	private void InitRoads ()
	{
		// Add city roads the first time for random calcs
		roadIdsForRandom.AddRange(roadIdsCity);
		// Every road is assumed to have the same Z length as the first instance and to carry a
		// BoxCollider.
		GameObject instance = roadInstanceList[0];
		// Get previous size
		// Activate temporaly to get box collider size
		instance.SetActive(true);		
		blockSize = instance.GetComponent<BoxCollider>().bounds.size.z;
		halfSize = blockSize/2f;
		// The first road starts one block behind the origin, so the middle of three sits at Z 0.
		nextPositionZ = blockSize * -1;
		// Deactivate
		instance.SetActive(false);

		// Set first active roads
		for(int i=0; i<numRoadsActive; i++)
		{
			// Get Random road
			int randomId = Random.Range(0, roadIdsForRandom.Count);
			int roadId = roadIdsForRandom[randomId];
			// Update to road ids current array
			roadIdsCurrent[i] = roadId;
			// Remove from roads for random
			roadIdsForRandom.Remove(roadId);			
			// Position road to next position Z
			roadInstanceList[roadId].transform.position = new Vector3(0, 0, nextPositionZ);
			// Activate road
			roadInstanceList[roadId].SetActive(true);
			// If is middle road
			if(i == 1)
			{
				// Save mid road position
				middleRoadPosition = nextPositionZ;
			}
			// Update next position Z
			nextPositionZ += blockSize;
		}		
	}

	void Start ()
	{
		// Get player transform
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update ()
	{
		// Check player position
		if(player.transform.position.z >= (middleRoadPosition + halfSize) && !roadMoving)
		{
			roadMoving = true;
			SetNextRoad();
			roadMoving = false;

			// If car has passed the dimensions set a gameover on controller and manager
			if(CarControl.instance != null)
			{
				if(player.transform.position.x < minPositionX
				   || player.transform.position.x > maxPositionX
				   || player.transform.position.y < minPositionY
				   || player.transform.position.y > maxPositionY)
				{
					GameController.instance.gameState = GameController.GameState.GameOver;
					ScoreManager.instance.SetGameOver();
				}

			}
		}

		// Change road type if the car has reached required position
		if(player.transform.position.z >= nextRoadTypeDistance && !roadTypeChanging)
		{
			roadTypeChanging = true;
			ChangeRoadType();
			roadTypeChanging = false;
		}
	}

	// Manage current road instances and select a random road to generate next
	private void SetNextRoad ()
	{		
		// Get the id of first road to disable
		int id = roadIdsCurrent[0];
		// Disable road
		roadInstanceList[id].SetActive(false);

		// Insert the id of disabled road for future random calc, only of the current type, so after a
		// road type change the old roads are disabled as the car leaves them and the pool holds only the new type
		if(roadInstanceList[id].GetComponent<Road>().roadType == currentRoadType)
		{
			roadIdsForRandom.Add(id);	
		}
		// Move the other roads to the first position
		roadIdsCurrent[0] = roadIdsCurrent[1];
		roadIdsCurrent[1] = roadIdsCurrent[2];

		// Pick a new road within the available road ids
		// We need a new road active at the end of the road
		int randomId = Random.Range(0, roadIdsForRandom.Count);
		int roadId = roadIdsForRandom[randomId];
      	// Remove from roads for random
		roadIdsForRandom.Remove(roadId);
		// Add new road to the road ids last position
		roadIdsCurrent[2] = roadId;
		// Update the position of the new road
		roadInstanceList[roadId].transform.position = new Vector3(0, 0, nextPositionZ);
		// Activate the new road
		roadInstanceList[roadId].SetActive(true);
		// Save middle road position
		middleRoadPosition = nextPositionZ - blockSize;
		// Set the next position for the next road
		nextPositionZ += blockSize;
	}

	// Change to another road type
	private void ChangeRoadType()
	{
		// Get a random road type
		RoadTypeConst.RoadType newRoadType = (RoadTypeConst.RoadType)Random.Range(0, 3);

		// Check if there is a new road type
		if(newRoadType != currentRoadType)
		{
			// Delete id roads
			roadIdsForRandom.Clear();
			if(newRoadType == RoadTypeConst.RoadType.City)
			{
				roadIdsForRandom.AddRange(roadIdsCity);
			} 
			else if (newRoadType == RoadTypeConst.RoadType.Forest)
			{
				roadIdsForRandom.AddRange(roadIdsForest);
			}
			else if (newRoadType == RoadTypeConst.RoadType.Beach)
			{
				roadIdsForRandom.AddRange(roadIdsBeach);
			}
			// Save new road type
			currentRoadType = newRoadType;
		}

		// Set a new road type change distance
		nextRoadTypeDistance += nextRoadTypeDistanceConst;
	}
}
