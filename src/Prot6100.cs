/*
 * Parses the items array of a JSON message into an sProt6100 whose _itemList holds one
 * sProt6100Item per element, in array order.
 */
using System.Collections;

public class Prot6100
{
    public static sProt6100 doProtocol6100(JSONObject json, int code)
    {
        var msg = new sProt6100();
        var itemList = json.GetField("items");
        // Capacity is preset to the element count, and an empty array gives an empty list.
        msg._itemList = new ArrayList(itemList.list.Count);
        // foreach casts each list element to JSONObject.
        foreach (JSONObject itemJson in itemList.list) {
            var item = new sProt6100Item();
            item._itemId = itemJson.GetField("itemId").n;
            item._itemName = itemJson.GetField("itemName").str;
            // price is read as a double through .d and narrowed to float, so a value such as 0.99
            // is stored as the nearest float.
            item._price = (float)itemJson.GetField("price").d;
            item._name = itemJson.GetField("name").str;
            item._promotions = itemJson.GetField("promotions").n;
            item._diamondCount = itemJson.GetField("diamondCount").n;
            item._description = itemJson.GetField("description").str;
            item._order = itemJson.GetField("order").n;
            item._imgId = itemJson.GetField("imgId").str;
            msg._itemList.Add(item);
        }

        return msg;
    }
}
