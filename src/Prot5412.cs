// //个人经验排行榜响应


public class Prot5412

{

	public Prot5412 ()
	{
	}



	//协议类型
	public static sProt5410 doProtocol5412(JSONObject json, int code)

	{

		// Shares Prot5410's parser; the JSON rankType decides the row class.
		return Prot5410 .doProtocol5410(json, code);




	}
}
