// PVP战绩排行榜响应
public class Prot5411
{

	public Prot5411()
	{
	}

	public static sProt5410 doProtocol5411(JSONObject json, int code)

	{

		// Returns exactly what Prot5410.doProtocol5410 produces for the same arguments.
		return Prot5410.doProtocol5410 (json, code);

	}
}
