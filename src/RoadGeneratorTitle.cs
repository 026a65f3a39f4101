using UnityEngine;
using System.Collections.Generic;

// This class is the same as RoadGenerator but it is used only on title menu
public class RoadGeneratorTitle : MonoBehaviour 
{
	// Player transform component, used to move road
	private Transform player;
	// Array of possible road prefabs
	public GameObject[] roadPrefabs;
	// List of road instances
	private List<GameObject> roadInstanceList = new List<GameObject>();
	/// <summary>
	/// Index i here matches both the prefab index and the list index.
	/// </summary>
	private List<int> roadIdsOrigial = new List<int>();
	// Differente roads ard instanced but only the number to be activated at the same time
	private List<int> roadIdsForRandom = new List<int>();
	// Array with roads  current active     
	private int[] roadIdsCurrent = new int[3];
	// how many roads is it be on screen at any moment
	private int numRoadsActive = 3;
	// Flags
	private bool roadMoved;
	// Object Size
	private float blockSize;
	private float halfSize;
	private float nextPositionZ;
	// Max and min road dimensions
	private float maxPositionX = 5.5f;
	private float minPositionX = -5.5f;
	private float maxPositionY = 10.0f;
	private float minPositionY = -2.0f;
	
	void Awake ()
	{
		// Init roads
		InitRoads();
	}

	private void InitRoads ()
	{
		GameObject instance;

		// Instantiate all roads
		for(int i=0; i<roadPrefabs.Length; i++)
		{
			// Instatiate road
			instance = Instantiate(roadPrefabs[i]);
			instance.name = "Road_" + i;
			// Set instance as inactive
			instance.SetActive(false);
			// Save instance on road instaces array
			roadInstanceList.Add(instance);

			roadIdsOrigial.Add(i);
		}

		// Add all the roads the first time for random calcs
		// There isn't a restriction of forest, beach and so on
		roadIdsForRandom.AddRange(roadIdsOrigial);
		instance = roadInstanceList[0];
		// Get previous size
		// Activate temporaly to get box collider size
		instance.SetActive(true);		
		blockSize = instance.GetComponent<BoxCollider>().bounds.size.z;
		nextPositionZ = blockSize * -1;
		halfSize = blockSize/2f;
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
		// Check for next road
		if(player.transform.position.z >= (roadInstanceList[roadIdsCurrent[1]].transform.position.z + halfSize) && !roadMoved)
		{
			roadMoved = true;
			SetNextRoad();
			roadMoved = false;
		}
	}

	// Manage current road instances and select a random road to generate next
	private void SetNextRoad ()
	{		
		// Get the id of first road to disable
		int id = roadIdsCurrent[0];
		// Insert the id of disabled road for future random calc
		roadIdsForRandom.Add(id);	
		// Disable road
		roadInstanceList[id].SetActive(false);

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
		// Set the next position for the next road
		nextPositionZ += blockSize;
	}
}
