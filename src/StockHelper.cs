/*
 * Returns a new sid-to-count copy of the stock that leaves out currencies and collection materials
 * when their flags are set. It always leaves out sids with no storage type, and leaves out
 * "techno" and "bridge" types when tehno is set.
 */
using System.Collections.Generic;

public class StockHelper
{
	public Dictionary<int, int> FilterStock(bool currency = true, bool collections = true, bool tehno = false)
	{
		// The source map is only read; changes to the result do not touch the stock.
		Dictionary<int, int> val = Stock.instance.GetStock(false);
		Dictionary<int, int> returnDict = new Dictionary<int, int>();
		
		foreach (KeyValuePair<int, int> item in val)
		{
			if ( currency && Stock.IsCurrency(item.Key) ) {
				continue;
			}
			
			if ( collections && CollectionManager.instance.IsCollectionalMaterial(item.Key) ) {
                continue;
			}
            
			// Sids with a null storage type are always excluded, whatever the flags.
			if (StorageManager.GetSidType(item.Key) == null)
            {
                continue;
            }
			
			if (tehno)
			{
				if (((StorageManager.GetSidType(item.Key) != null) && StorageManager.GetSidType(item.Key).Equals("techno"))
                    ||((StorageManager.GetSidType(item.Key) != null) && StorageManager.GetSidType(item.Key).Equals("bridge")))
				{
					continue;
				}
			}
			returnDict.Add(item.Key, item.Value);
		}
		return returnDict;
	}
}
