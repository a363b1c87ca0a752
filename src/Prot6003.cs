/*
 * Parses the shipShop array into an sProt6003 whose _goods list holds one sProt6003Item per entry,
 * in array order. Each item carries both a money price and a diamond price plus a promotional
 * variant of each. No effective price is derived here; _promotions is simply stored beside the
 * four prices.
 */
using System.Collections;

public class sProt6003
{
    public ArrayList _goods;
}

public class sProt6003Item
{
    public int _goodsId;
    public int _shipId;
    public string _shipName;
    public int _shipType;
    public string _Description;
    /// <summary>
    /// These are the regular prices; _overMoneyPrice and _overDiamondPrice below hold the
    /// promotional ones.
    /// </summary>
    public int _moneyPrice;
    public int _diamondPrice;
    public string _imageId;
    public int _sellType;
    public int _needLevel;
    public long _lastTime;
    public int _order;
    public int _overMoneyPrice;
    public int _overDiamondPrice;
    public int _promotions;
}

public class Prot6003
{
    public static sProt6003 doProtocol6003(JSONObject json, int code)
    {
        var msg = new sProt6003();
        var goodsGet = json.GetField("shipShop");
        // Capacity is preset to the entry count, and an empty array gives an empty list.
        msg._goods = new ArrayList(goodsGet.list.Count);
        for (int i = 0; i < goodsGet.list.Count; i++) {
            var goodsJson = goodsGet.list[i];
            var goods = new sProt6003Item();
            goods._goodsId = goodsJson.GetField("goodsId").n;
            // The ship id comes from the shipId key, not armId as in the room messages.
            goods._shipId = goodsJson.GetField("shipId").n;
            goods._shipName = goodsJson.GetField("name").str;
            goods._shipType = goodsJson.GetField("type").n;
            goods._Description = goodsJson.GetField("des").str;
            goods._moneyPrice = goodsJson.GetField("moneyPrice").n;
            goods._diamondPrice = goodsJson.GetField("diamondPrice").n;
            goods._imageId = goodsJson.GetField("imgId").str;
            goods._sellType = goodsJson.GetField("sellType").n;
            goods._needLevel = goodsJson.GetField("needLevel").n;
            // durationTime goes through the int .n accessor into the long _lastTime.
            goods._lastTime = goodsJson.GetField("durationTime").n;
            goods._order = goodsJson.GetField("order").n;
            goods._overMoneyPrice = goodsJson.GetField("overMoneyPrice").n;
            goods._overDiamondPrice = goodsJson.GetField("overDiamondPrice").n;
            goods._promotions = goodsJson.GetField("promotions").n;
            msg._goods.Add(goods);
        }

        return msg;
    }
}
