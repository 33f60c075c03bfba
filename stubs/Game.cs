// Stand-in for the game's own types, which can't be had here: the fields and methods that the
// plug-in, the example and the tests use, public as the plug-in reads them.
using System.Collections.Generic;
using UnityEngine;

public class ZNetScene : MonoBehaviour
{
    public List<GameObject> m_prefabs = new List<GameObject>();

    // The plug-in's Harmony prefix hooks this; the game's own set-up is not rebuilt.
    void Awake()
    {
    }
}

public class ZNetView : MonoBehaviour
{
    public bool IsValid() => gameObject.activeSelf;
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public GameObject m_dropPrefab;

        public class SharedData
        {
            public PieceTable m_buildPieces;
        }
    }
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new List<GameObject>();
}

public class CraftingStation : MonoBehaviour
{
}

public class Piece : MonoBehaviour
{
    public CraftingStation m_craftingStation;
    public Requirement[] m_resources;

    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount;
        public bool m_recover;
    }
}

public class Container : MonoBehaviour
{
    public Inventory m_inventory = new Inventory();
}

public class Inventory
{
    readonly List<ItemDrop.ItemData> items = new List<ItemDrop.ItemData>();

    /// <summary>Adds one item whose drop prefab is the given one.</summary>
    public void AddItem(GameObject prefab) => items.Add(new ItemDrop.ItemData { m_dropPrefab = prefab });

    public void RemoveItem(ItemDrop.ItemData item) => items.Remove(item);

    public List<ItemDrop.ItemData> GetAllItems() => items;
}
