//SplineTool的一段航线箭头
public class DynamicLeaderItem
{
	/// <summary>
	/// The ribbon arrow that draws this segment of the route.
	/// </summary>
	public DynamicLeader dynamicLeader;
}
