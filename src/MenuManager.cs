using Soomla.Store;
using UnityEngine;

/// <summary>
/// The menu's level spheres: a touch that begins and ends on the Nth sphere loads "levelN", while
/// no dialog holds the input and the game is not paused. The levels past the original ones need the store's unlock item.
/// </summary>
public class MenuManager : MonoBehaviour
{
    private const int OriginalLevels = 7;

    public static bool InputEnabled = true;

    /// <summary>
    /// The store's one item: it unlocks the levels.
    /// </summary>
    public static readonly PurchasableVirtualItem[] Goods = { new PurchasableVirtualItem("unlock_levels") };

    /// <summary>
    /// In order: the Nth sphere is level N.
    /// </summary>
    [SerializeField]
    protected Sphere[] LevelSpheres;

    private Sphere _touchedSphere;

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

    private void Update()
    {
        if (Input.touchCount == 0)
            return;

        Touch touch = Input.touches[0];
        if (touch.phase == TouchPhase.Began)
        {
            _touchedSphere = SphereAt(touch.position);
            return;
        }
        if (touch.phase != TouchPhase.Ended)
            return;

        Sphere sphere = SphereAt(touch.position);
        int level = System.Array.IndexOf(LevelSpheres, sphere) + 1;
        if (!InputEnabled || Time.timeScale == 0 || level == 0 || sphere != _touchedSphere)
            return;

        if (level <= OriginalLevels || IsPurchased())
            Application.LoadLevel("level" + level);
    }

    /// <summary>
    /// The sphere under a screen point, found as TouchSelector finds it.
    /// </summary>
    private static Sphere SphereAt(Vector2 point)
    {
        var worldPoint = Camera.main.ScreenToWorldPoint(point);
        foreach (var hit in Physics2D.OverlapPointAll(worldPoint))
        {
            if (hit.gameObject.tag == GameTags.Sphere)
                return hit.GetComponent<Sphere>();
        }
        return null;
    }
}
