/*
 * Parses the shop array of a JSON message into an sProt6001 whose _goods list holds one
 * sProt6001Item per entry, in array order. Each item copies its fields from the entry and then
 * derives _truePrice from its promotion flag.
 */
using System.Collections;

public class sProt6001
{
    public ArrayList _goods;
}

public class sProt6001Item
{
    /// <summary>
    /// _truePrice is not read from JSON; doProtocol6001 sets it from _promotions, _price and
    /// _overPrice.
    /// </summary>
    public int _goodsId;
    public int _truePrice;

    public int _toolId;
    public string _toolName;
    public int _goodsType;
    public string _Description;
    public int _price;
    public string _imageId;
    public int _sellType;
    public int _toolCount;
    /// <summary>
    /// _lastTime is a long but is filled from the int .n accessor of durationTime.
    /// </summary>
    public long _lastTime;
    public int _order;
    public int _overPrice;
    public int _promotions;

    public int _storageCount;
    public int _inBattle;
}

public class Prot6001
{
    public static sProt6001 doProtocol6001(JSONObject json, int code)
    {
        var msg = new sProt6001();
        var goodsGet = json.GetField("shop");
        // The list is sized to the entry count, and an empty shop array leaves _goods empty rather
        // than null.
        msg._goods = new ArrayList(goodsGet.list.Count);
        for (int i = 0; i < goodsGet.list.Count; i++) {
            var goodsJson = goodsGet.list[i];
            var goods = new sProt6001Item();
            // The id key goes to _goodsId, while propId separately gives the tool the goods entry
            // stands for.
            goods._goodsId = goodsJson.GetField("id").n;

            goods._toolId = goodsJson.GetField("propId").n;
            goods._toolName = goodsJson.GetField("name").str;
            goods._goodsType = goodsJson.GetField("type").n;
            goods._Description = goodsJson.GetField("des").str;
            goods._price = goodsJson.GetField("price").n;
            goods._imageId = goodsJson.GetField("imgId").str;
            goods._sellType = goodsJson.GetField("sellType").n;
            goods._toolCount = goodsJson.GetField("count").n;
            goods._lastTime = goodsJson.GetField("durationTime").n;
            goods._order = goodsJson.GetField("order").n;
            goods._overPrice = goodsJson.GetField("overPrice").n;
            goods._promotions = goodsJson.GetField("promotions").n;

            goods._storageCount = goodsJson.GetField("storageCount").n;
            goods._inBattle = goodsJson.GetField("inBattle").n;
            
            // Only a promotions value of exactly 1 selects overPrice. For example, price 100 and
            // overPrice 80 give 80 when promotions is 1, but 100 when promotions is 0 or 2.
            if (goods._promotions == 1) {
                goods._truePrice = goods._overPrice;
            }
            else {
                goods._truePrice = goods._price;
            }
            
            msg._goods.Add(goods);
        }

        return msg;
    }
}
