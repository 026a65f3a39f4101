// Road types. RoadGenerator casts Random.Range(0, 3) to one, so the order is City, Forest, Beach
public class RoadTypeConst 
{
	public enum RoadType
	{
		City,
		Forest,
		Beach
	}
}
