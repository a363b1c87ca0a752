/// <summary>
/// Plain data holder with three integer fields and one string field.
/// </summary>
public class TestData
{
	public int _a;
	public int _b;
	public int _c;
	public string _d;
	public TestData()
	{
	}
}
