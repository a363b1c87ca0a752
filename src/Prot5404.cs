// 队伍信息广播


public class Prot5404
	
{
	public Prot5404 ()
	{
	}

	/// <summary>
	/// Ignores both arguments and returns a new sProt5404 that carries no fields.
	/// </summary>
	public static sProt5404 doProtocol5404(JSONObject json, int code)

	{

		sProt5404	protItem = new sProt5404 ();

		return protItem;



	}

}


public class sProt5404
{

}
