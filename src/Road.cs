using UnityEngine;

// This is the script of a road block. The block's BoxCollider size z is its length
public class Road : MonoBehaviour 
{
	public RoadTypeConst.RoadType roadType;
}
