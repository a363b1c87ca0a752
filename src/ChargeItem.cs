// One product of the diamond shop (from 6100 and the store), as ChargeView shows it.
public class ChargeItem
{
	public int _order;
	public string _chargeId;		// store product id
	public int _promotions;
	public int _diamondCount;
	public float _price;
	public string _priceLocale;
	public string _imgId;
}
