// The host's part, as the game and its mod loader would play it: loads the plugin, brings the GUI
// up, prints and builds each bin on the Hammer, fills it with the items given as ITEM:COUNT, opens it, clicks
// the button that the panel shows and closes it.
using System.Reflection;
using BepInEx;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;
using UnityEngine.UI;

var items = args.Select(arg => arg.Split(':')).Select(part => (name: part[0], count: int.Parse(part[1]))).ToArray();
Host.Start(items.Select(item => item.name));

foreach (CustomPiece piece in Host.HammerPieces())
{
    Console.WriteLine($"Hammer piece: {piece.Config.Name}, category {piece.Config.Category}, needs {string.Join(", ", piece.Config.Requirements)}");
    Container bin = Host.Open(piece.Config.Name, items);
    GameObject button = Host.ShownButton();
    Console.WriteLine($"Opened {piece.Config.Name}: panel {Host.PanelState()}, button {button.name}; holds {Host.Contents(bin)}");
    button.GetComponent<Button>().onClick.Invoke();
    Console.WriteLine($"After {button.name}: holds {Host.Contents(bin)}");
    bin.SetInUse(false);
    Console.WriteLine($"Closed {piece.Config.Name}: panel {Host.PanelState()}");
}

public static class Host
{
    // Has the game's item prefabs (Wood and the given ones), loads the plugin as the mod loader
    // does, then says that the GUI is up.
    public static void Start(IEnumerable<string> itemNames)
    {
        foreach (string name in itemNames.Append("Wood"))
        {
            ObjectDB.Items[name] = new GameObject(name);
        }
        Type plugin = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "GoodCitizen.dll")).GetTypes()
            .Single(type => type.IsSubclassOf(typeof(BaseUnityPlugin)));
        new GameObject("BepInEx_Manager").AddComponent(plugin);
        GUIManager.GUIAvailable();
    }

    public static IEnumerable<CustomPiece> HammerPieces() =>
        PieceManager.Instance.Pieces.Where(piece => piece.Config.PieceTable == "Hammer");

    // Builds the piece, puts the items in its container and opens it, as the inventory screen does.
    public static Container Open(string pieceName, params (string name, int count)[] items)
    {
        Container bin = GameObject.Instantiate(HammerPieces().Single(piece => piece.Config.Name == pieceName).PiecePrefab).GetComponent<Container>();
        foreach (var (name, count) in items)
        {
            bin.m_inventory.AddItem(ObjectDB.Items[name], count);
        }
        bin.SetInUse(true);
        return bin;
    }

    public static GameObject Panel() => GUIManager.CustomGUIFront.transform.Single().gameObject;

    public static string PanelState() => Panel().activeSelf ? "shown" : "hidden";

    public static GameObject ShownButton() => Panel().transform.Select(child => child.gameObject).SingleOrDefault(button => button.activeSelf);

    public static string Contents(Container bin) =>
        $"[{string.Join(", ", bin.m_inventory.Items.Select(item => $"{item.name} {item.stack}"))}]";
}
