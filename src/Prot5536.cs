// 战场状态DEBUG协议
public class sProt5536
{

	/// <summary>
	/// Keeps the received JSONObject itself; no fields are extracted from it.
	/// </summary>
	public JSONObject jsonObj;

}

public class Prot5536
{
	public Prot5536 ()
	{
	}

	//协议类型
	public static sProt5536 doProtocol5536(JSONObject json, int code)

	{

		// The code argument is ignored.
		return new sProt5536 () {
			jsonObj = json
		};
	}
}
