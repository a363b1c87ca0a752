// 队伍信息列表响应

public class Prot5407
	
{
	public Prot5407 ()
	{
	}

	public static sProt5407 doProtocol5407(JSONObject json, int code)

	{

		// Always returns null, so callers must handle a null result.
		return null;

	}
}


public class sProt5407
{




}
