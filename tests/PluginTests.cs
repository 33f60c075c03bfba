/*
 * Xunit tests that drive the plug-in through the stub engine, as the loader would. xUnit builds a
 * new instance for each test, so every test runs between a fresh Awake in the constructor and
 * OnDestroy on disposal. The tests check that starting loads the woodshed and patches
 * ZNetScene.Awake, that waking scenes adds the shed once to a shared hammer with its cost, and
 * that stopping leaves other owners' patches in place. They also check how the shed's slots show
 * inventory items. The shed is the static Launch.woodshed, reached through the host's helpers
 * Hammer, Scene, Item and Shown.
 */
using System;
using System.IO;
using System.Linq;
using ElleTra;
using HarmonyLib;
using UnityEngine;
using Xunit;

// The shed and the patches are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the plug-in as the loader does, through the example's host, and stops it after.</summary>
public class PluginTests : IDisposable
{
    readonly GameObject plugin = new GameObject("ElleTra");
    /// <summary>
    /// GetPatchInfo on this method lists the id of each Harmony instance still patching
    /// ZNetScene.Awake.
    /// </summary>
    readonly System.Reflection.MethodInfo sceneAwake = AccessTools.Method(typeof(ZNetScene), "Awake");

    public PluginTests()
    {
        plugin.AddComponent<Launch>();
        plugin.SendMessage("Awake");
    }

    /// <summary>
    /// Runs after every test; StopRemovesOnlyThisPluginsPatches has already stopped the plug-in, so
    /// there OnDestroy is sent a second time.
    /// </summary>
    public void Dispose() => plugin.SendMessage("OnDestroy");

    [Fact]
    public void StartLoadsTheShedFromTheBundleAndPatchesTheScene()
    {
        Assert.Equal("woodShed", Launch.woodshed.name);
        Assert.NotNull(Launch.woodshed.GetComponent<TopWood>());
        Assert.Contains(Launch.PluginGUID, Harmony.GetPatchInfo(sceneAwake).Owners);
    }

    [Fact]
    public void SceneAwakeAddsTheShedToTheHammerOnceWithItsCost()
    {
        var hammer = Host.Hammer();
        var first = Host.Scene(hammer);
        var second = Host.Scene(hammer);
        first.SendMessage("Awake");
        second.SendMessage("Awake");

        Assert.Contains(Launch.woodshed, first.GetComponent<ZNetScene>().m_prefabs);
        Assert.Contains(Launch.woodshed, second.GetComponent<ZNetScene>().m_prefabs);
        // Two scene wakes share one hammer, and Assert.Single with a value requires exactly one
        // matching entry, so a second wake must not add the shed again.
        Assert.Single(hammer.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces.m_pieces, Launch.woodshed);
        var piece = Launch.woodshed.GetComponent<Piece>();
        Assert.Equal("piece_workbench", piece.m_craftingStation.name);
        // Each requirement is flattened to amount, item name and recover flag, so the cost is
        // checked in order.
        Assert.Equal(new[] { "20 RoundLog True", "40 Wood True", "20 FineWood True" },
            piece.m_resources.Select(r => $"{r.m_amount} {r.m_resItem.name} {r.m_recover}"));
    }

    static void OtherPrefix()
    {
    }

    [Fact]
    public void StopRemovesOnlyThisPluginsPatches()
    {
        var other = new Harmony("other.plugin");
        other.Patch(sceneAwake, prefix: new HarmonyMethod(typeof(PluginTests), nameof(OtherPrefix)));
        // Stopping while another owner also patches the method shows that only this plug-in's id
        // is removed.
        plugin.SendMessage("OnDestroy");
        var owners = Harmony.GetPatchInfo(sceneAwake).Owners.ToList();
        // The other patch is removed before the asserts run, so the process-wide method is left
        // unpatched for later tests whatever the outcome.
        other.UnpatchAll(other.Id);

        Assert.Equal(new[] { "other.plugin" }, owners);
        var scene = Host.Scene(Host.Hammer());
        scene.SendMessage("Awake");
        // With the patch gone, a fresh scene's Awake no longer adds the shed.
        Assert.DoesNotContain(Launch.woodshed, scene.GetComponent<ZNetScene>().m_prefabs);
    }

    static string[] PlaceShed(params string[] items)
    {
        var shed = Launch.woodshed;
        shed.SendMessage("Start");
        foreach (var item in items)
        {
            shed.GetComponent<Container>().m_inventory.AddItem(Host.Item(item));
        }
        shed.SendMessage("FixedUpdate");
        return Shown();
    }

    /// <summary>
    /// Gives one name or null for each shelf slot, in slot order.
    /// </summary>
    static string[] Shown() => Launch.woodshed.GetComponent<TopWood>().shelfSlots.Select(Host.Shown).ToArray();

    [Fact]
    public void ShedShowsItemsInReverseSlotOrder()
    {
        // Items fill the slots in reverse: the last added, FineWood, shows in slot 0, and the
        // fourth slot stays empty.
        Assert.Equal(new[] { "FineWood", "RoundLog", "Wood", null }, PlaceShed("Wood", "RoundLog", "FineWood"));
    }

    [Fact]
    public void ShedLeavesSlotsEmptyForItemsWithoutModelOrTakenOut()
    {
        // Reversed, the order is Stone then Wood; Stone has no model, so slot 0 stays empty and
        // Wood shows in slot 1.
        Assert.Equal(new[] { null, "Wood", null, null }, PlaceShed("Wood", "Stone"));

        var inventory = Launch.woodshed.GetComponent<Container>().m_inventory;
        inventory.RemoveItem(inventory.GetAllItems()[0]);
        Launch.woodshed.SendMessage("FixedUpdate");
        // Taking out Wood, the first item, and updating again clears every slot; new string[4] is
        // four nulls.
        Assert.Equal(new string[4], Shown());
    }

    [Fact]
    public void ShedWithoutContainerLogsAndShowsNothing()
    {
        // A bare shed with a ZNetView and one child slot but no Container.
        var shed = new GameObject("woodShed");
        shed.AddComponent<ZNetView>();
        new GameObject("slot").transform.SetParent(shed.transform);
        var display = shed.AddComponent<TopWood>();
        var console = Console.Out;
        var log = new StringWriter();
        // The stub's Debug.Log writes to Console, so redirecting Console.Out captures the shed's
        // log; the old writer is restored right after.
        Console.SetOut(log);
        shed.SendMessage("Start");
        shed.SendMessage("FixedUpdate");
        Console.SetOut(console);

        Assert.Contains("container  NOT found", log.ToString());
        // No slot is collected although the shed has a child, since the container is missing.
        Assert.Empty(display.shelfSlots);
    }
}
