using UnityEngine;

// This is the script of a zombie: the car kills it or passes it, and then it goes back to the spawner's pool
public class Zombie : MonoBehaviour 
{
	void Update()
	{
		// The car has passed the zombie: a close call
		if (CarControl.instance.transform.position.z > transform.position.z) 
		{
			ScoreManager.instance.AddCloseCall ();
			BackToPool ();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// The car has hit the zombie
		if (other.gameObject.tag == "Player") 
		{
			ScoreManager.instance.AddZombieKilled ();
			SoundManager.instance.PlayClipCrash ();
			BackToPool ();
		}
	}

	private void BackToPool()
	{
		// Inactive, and its id, the number at the end of its name, free again
		gameObject.SetActive (false);
		string zombieName = gameObject.name;
		ZombieSpawner.instance.zombieIdsNoActive.Add (int.Parse (zombieName.Substring (zombieName.LastIndexOf ('_') + 1)));
	}
}
