// How a hit landed: critical (baoJi), combined (heJi) and its value.
public class HitTypeInfo
{
	public bool _isBaoJi;
	public bool _isHeJi;
	public int _value;
}
