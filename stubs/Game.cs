// Stand-in for the game's own classes: its item prefabs, which the host fills, and the pieces,
// containers and inventories that the plugin works on.
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ObjectDB
{
    public static readonly Dictionary<string, GameObject> Items = new();
}

public class Piece : MonoBehaviour
{
    public string m_name;
}

public class Container : MonoBehaviour
{
    public Piece m_piece;
    public Inventory m_inventory;

    private void Awake()
    {
        m_piece = gameObject.GetComponent<Piece>();
        m_inventory = new Inventory();
    }

    // Kept whole so that Harmony's patches run after it.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetInUse(bool inUse) { }
}

public class Inventory
{
    public readonly List<(string name, int stack)> Items = new();

    public void AddItem(GameObject prefab, int amount) => Items.Add((prefab.name, amount));
    public int NrOfItems() => Items.Count;
    public int NrOfItemsIncludingStacks() => Items.Sum(item => item.stack);
    public void RemoveAll() => Items.Clear();
}
