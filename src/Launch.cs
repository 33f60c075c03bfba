/*
 * Adds a woodshed build piece to the hammer. Awake loads an asset bundle embedded in the assembly,
 * takes the woodshed prefab from it and attaches TopWood, then applies the Harmony patches. The
 * ZNetScene Awake prefix relies on that order: it gives the piece a workbench station and a wood
 * cost, then registers it in the scene's prefabs and the hammer's table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;


namespace ElleTra
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class Launch : BaseUnityPlugin
    {
        public const string PluginGUID = "brivovel.beldevio.ElleTra";
        public const string PluginName = "ElleTra";
        public const string PluginVersion = "1.0.2";
        /// <summary>
        /// Harmony instance keyed by the plugin GUID, so UnpatchSelf in OnDestroy removes only the
        /// patches applied under that id.
        /// </summary>
        private readonly Harmony harmony = new Harmony(PluginGUID);
        static AssetBundle assetBundle = null;
        public static GameObject woodshed;

        void Awake()
        {
            init();
        }

        void init()
        {
            // Must run before PatchAll, because the ZNetScene prefix dereferences woodshed, which
            // stays null until the bundle is loaded.
            LoadAllAssetBundles();
            harmony.PatchAll();
        }

        void OnDestroy()
        {
            harmony.UnpatchSelf();
        }



        [HarmonyPatch(typeof(ZNetScene), "Awake")]
        public static class ZNetScene_Awake_Patch
        {
            public static void Prefix(ZNetScene __instance)
            {
                if(__instance==null)
                {
                    return;
                }
                // The hammer's shared item data holds the piece table of what it can build, and
                // the workbench used as crafting station is looked up in that same table.
                GameObject hammerRef = __instance.m_prefabs.Find(x => x.name == "Hammer");
                ItemDrop itemDrop = hammerRef.GetComponent<ItemDrop>();
                PieceTable pieceTable = itemDrop.m_itemData.m_shared.m_buildPieces;
                Piece piece = woodshed.GetComponent<Piece>();
                if (pieceTable == null)
                {
                    Debug.Log("Cant load piece table");
                }
                piece.m_craftingStation = pieceTable.m_pieces.Find(x => x.name == "piece_workbench").GetComponent<CraftingStation>();
                var requirementslist = new List<Piece.Requirement>();
            
                Piece.Requirement req1 = new Piece.Requirement();
                req1.m_amount = 20;
                req1.m_recover = true;
                req1.m_resItem = __instance.m_prefabs.Find(x => x.name == "RoundLog").GetComponent<ItemDrop>();

                Piece.Requirement req2 = new Piece.Requirement();
                req2.m_amount = 40;
                req2.m_recover = true;
                req2.m_resItem = __instance.m_prefabs.Find(x => x.name == "Wood").GetComponent<ItemDrop>();
                
                Piece.Requirement req3 = new Piece.Requirement();
                req3.m_amount = 20;
                req3.m_recover = true;
                req3.m_resItem = __instance.m_prefabs.Find(x => x.name == "FineWood").GetComponent<ItemDrop>();

                requirementslist.Add(req1);
                requirementslist.Add(req2);
                requirementslist.Add(req3);
                // Cost is 20 RoundLog, 40 Wood and 20 FineWood, each marked recoverable; the array
                // replaces whatever resources the prefab already had.
                piece.m_resources = requirementslist.ToArray();
                 
 
                
 
                // Matching by name keeps the hammer's table from gaining a second woodshed entry
                // if the prefix runs again.
                GameObject orgpiecefound = pieceTable.m_pieces.Find(x => x.name == woodshed.name);
                //add to prefab and piece list.
                __instance.m_prefabs.Add(woodshed);
                if (orgpiecefound==null)
                {
                    pieceTable.m_pieces.Add(woodshed);
                }
            }
        }

        public static void LoadAllAssetBundles()
        {
            //Get Assetbundle from Resources
            assetBundle = GetAssetBundleFromResources("topwood");

           LoadPrefabs(assetBundle);

        }
 

        private static void LoadPrefabs(AssetBundle assetBundle)
        {
            // TopWood is added to the loaded prefab itself, so every instance built from it
            // carries the shelf display logic.
            woodshed = assetBundle.LoadAsset<GameObject>(@"Assets/CustomItems/FoodBarrell/woodShed.prefab");
            woodshed.AddComponent<TopWood>();
        }



 

        public static AssetBundle GetAssetBundleFromResources(string filename)
        {
            var execAssembly = Assembly.GetExecutingAssembly();

            // Single throws unless exactly one embedded resource name ends with filename, so a
            // missing or ambiguous bundle fails at load time.
            var resourceName = execAssembly.GetManifestResourceNames()
                .Single(str => str.EndsWith(filename));

            using (var stream = execAssembly.GetManifestResourceStream(resourceName))
            {
                return AssetBundle.LoadFromStream(stream);
            }
        } 
    }
}
