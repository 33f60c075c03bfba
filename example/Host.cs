// Does the part of the loader and the game, which can't run here: starts the plug-in, wakes a
// scene, places the shed with the items named on the command line, then stops the plug-in.
using System;
using System.Linq;
using ElleTra;
using UnityEngine;

public static class Host
{
    public static void Main(string[] args)
    {
        var plugin = new GameObject("ElleTra");
        plugin.AddComponent<Launch>();
        // Sent before the scene wakes: the tests show that this message loads Launch.woodshed and
        // hooks ZNetScene.Awake, and the next lines read both.
        plugin.SendMessage("Awake");

        var scene = Scene(Hammer());
        scene.SendMessage("Awake");
        // Scene puts the hammer first among the prefabs, which is why index 0 is read here.
        var hammer = scene.GetComponent<ZNetScene>().m_prefabs[0].GetComponent<ItemDrop>();
        var pieces = hammer.m_itemData.m_shared.m_buildPieces.m_pieces;
        Console.WriteLine("hammer builds: " + string.Join(", ", pieces.Select(piece => piece.name)));
        var shedPiece = Launch.woodshed.GetComponent<Piece>();
        Console.WriteLine("crafting station: " + shedPiece.m_craftingStation.name);
        foreach (var requirement in shedPiece.m_resources)
        {
            Console.WriteLine($"cost: {requirement.m_amount} {requirement.m_resItem.name}, recoverable: {requirement.m_recover}");
        }

        var shed = Launch.woodshed;
        // The stub engine calls nothing by itself, so Start and each FixedUpdate are sent by hand
        // in the order the tests use.
        shed.SendMessage("Start");
        var inventory = shed.GetComponent<Container>().m_inventory;
        // With no arguments, three defaults are used; Stone has no model in the shed, so, as the
        // tests show, its slot stays empty.
        foreach (var name in args.Length > 0 ? args : new[] { "Wood", "RoundLog", "Stone" })
        {
            inventory.AddItem(Item(name));
        }
        shed.SendMessage("FixedUpdate");
        PrintSlots(shed);
        Console.WriteLine("first item taken out:");
        // Takes out the first item added; FixedUpdate is sent again so the slots follow the
        // smaller inventory.
        inventory.RemoveItem(inventory.GetAllItems()[0]);
        shed.SendMessage("FixedUpdate");
        PrintSlots(shed);

        // Stops the plug-in; the tests show this removes its Harmony patches.
        plugin.SendMessage("OnDestroy");
    }

    /// <summary>
    /// An item is only a named object with an ItemDrop; the inventory stub keeps it as the drop
    /// prefab, and its name is what the slots and the printed cost show.
    /// </summary>
    public static GameObject Item(string name)
    {
        var item = new GameObject(name);
        item.AddComponent<ItemDrop>();
        return item;
    }

    /// <summary>
    /// The hammer's piece table starts with only the workbench, which the tests show becomes the
    /// shed's crafting station.
    /// </summary>
    public static GameObject Hammer()
    {
        var table = new GameObject("HammerPieceTable").AddComponent<PieceTable>();
        var workbench = new GameObject("piece_workbench");
        workbench.AddComponent<CraftingStation>();
        table.m_pieces.Add(workbench);
        var hammer = Item("Hammer");
        hammer.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = table;
        return hammer;
    }

    /// <summary>
    /// RoundLog, Wood and FineWood are the items that the tests expect the shed's cost to name.
    /// </summary>
    public static GameObject Scene(GameObject hammer)
    {
        var scene = new GameObject("ZNetScene");
        scene.AddComponent<ZNetScene>().m_prefabs.AddRange(
            new[] { hammer, Item("RoundLog"), Item("Wood"), Item("FineWood") });
        return scene;
    }

    /// <summary>
    /// Returns the name of the slot's first active child, or null when no child is active;
    /// PrintSlots prints null as empty.
    /// </summary>
    public static string Shown(GameObject slot) =>
        slot.transform.Cast<Transform>().FirstOrDefault(model => model.gameObject.activeSelf)?.name;

    static void PrintSlots(GameObject shed)
    {
        var slots = shed.GetComponent<TopWood>().shelfSlots;
        for (int i = 0; i < slots.Count; i++)
        {
            Console.WriteLine($"slot {i}: {Shown(slots[i]) ?? "empty"}");
        }
    }
}
