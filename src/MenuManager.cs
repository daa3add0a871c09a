using Soomla.Store;
using UnityEngine;

public static class MenuManager
{
    private const int OriginalLevels = 7;

    public static bool InputEnabled;

    /// <summary>
    /// The store's one item: it unlocks the levels.
    /// </summary>
    public static readonly PurchasableVirtualItem[] Goods = { new PurchasableVirtualItem("unlock_levels") };

    /// <summary>
    /// The highest N of the original levels whose "levelN" GameMaster.StartWin saved as passed; 0
    /// when none is.
    /// </summary>
    public static int LastOriginalPassedSphereIndex
    {
        get
        {
            int last = 0;
            for (int i = 1; i <= OriginalLevels; i++)
            {
                if (PlayerPrefs.GetInt("level" + i) == 1)
                    last = i;
            }
            return last;
        }
    }

    public static bool IsPurchased()
    {
        return StoreInventory.GetItemBalance(Goods[0].ItemId) > 0;
    }
}
