/*
 * Adds two hammer-built bins, trash and recycle, loaded from embedded asset bundles, and a small
 * draggable wood panel with one action button for whichever bin is open. A Harmony postfix on
 * Container.SetInUse sees each bin open or close, stores the opened container in a static field
 * and shows the matching button. Trash empties that container's inventory. Recycle empties it and
 * refills it with Wood equal to the total stack count removed. The panel and buttons are built in
 * AddUI, which runs when Jotunn raises OnCustomGUIAvailable.
 */
using BepInEx;
using Jotunn;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;
using HarmonyLib;
using UnityEngine.UI;

namespace GoodCitizen
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    internal class GoodCitizen : BaseUnityPlugin
    {
        public const string PluginGUID = "com.ObvaLia.GoodCitizen";
        public const string PluginName = "GoodCitizen";
        public const string PluginVersion = "0.0.2";

        public static CustomLocalization Localization = LocalizationManager.Instance.GetLocalization();

        /// <summary>
        /// These fields are static because the nested patch class reads and sets them from static
        /// code.
        /// </summary>
        private static GameObject mainPanel;
        private static GameObject trashButton;
        private static GameObject recycleButton;
        /// <summary>
        /// Holds the last opened trash bin. Closing the bin does not clear it, so it keeps pointing
        /// at that container.
        /// </summary>
        private static Container trashContainer;
        private static Container recycleContainer;

        private readonly Harmony harmony = new Harmony(PluginGUID);

        private void Awake()
        {
            // Applies the GoodCitizenMech patch declared below, which hooks Container.SetInUse.
            harmony.PatchAll();

            Jotunn.Logger.LogInfo("GoodCitizen Loaded");

            CreateTrashBin();
            CreateRecycleBin();

            // The panel is built only once Jotunn's custom GUI root exists. It is not built here
            // in Awake.
            GUIManager.OnCustomGUIAvailable += AddUI;
        }

        static void UpdateTrashInv(Container trashContain)
        {
            trashContainer = trashContain;
        }

        static void UpdateRecycleInv(Container recycleContain)
        {
            recycleContainer = recycleContain;
        }

        void AddUI()
        {
            mainPanel = GUIManager.Instance.CreateWoodpanel(
                parent: GUIManager.CustomGUIFront.transform,
                anchorMin: new Vector2(0.5f, 0.5f),
                anchorMax: new Vector2(0.5f, 0.5f),
                position: new Vector2(-200, 100),
                width: 200,
                height: 150,
                draggable: true);
            // Stays hidden until the patch sees a bin opened.
            mainPanel.SetActive(false);

            trashButton = GUIManager.Instance.CreateButton(
                text: "Trash",
                parent: mainPanel.transform,
                anchorMin: new Vector2(0.5f, 0.5f),
                anchorMax: new Vector2(0.5f, 0.5f),
                position: new Vector2(0, 0),
                width: 150,
                height: 60);
            // The Trash and Recycle buttons sit at the same position. The patch keeps only one of
            // them active at a time.
            trashButton.SetActive(false);

            recycleButton = GUIManager.Instance.CreateButton(
                text: "Recycle",
                parent: mainPanel.transform,
                anchorMin: new Vector2(0.5f, 0.5f),
                anchorMax: new Vector2(0.5f, 0.5f),
                position: new Vector2(0, 0),
                width: 150,
                height: 60);
            recycleButton.SetActive(false);

            trashButton.GetComponent<Button>().onClick.AddListener(TrashClick);
            recycleButton.GetComponent<Button>().onClick.AddListener(RecycleClick);
        }

        void TrashClick()
        {
            // Stays null until a trash bin has been opened at least once.
            if (trashContainer == null)
            {
                return;
            }
            
            if (trashContainer.m_inventory.NrOfItems() > 0)
            {
                trashContainer.m_inventory.RemoveAll();
            }
        }

        void RecycleClick()
        {
            if (recycleContainer == null)
            {
                return;
            }

            if(recycleContainer.m_inventory.NrOfItems() > 0)
            {
                Jotunn.Logger.LogInfo("Recycling Items Into Wood (Hope you didn't have anything of value inside)...");

                // Counts stack sizes, not slots. For example, 50 Stone plus 3 Coins gives 53. The
                // count is read before RemoveAll, because it would be 0 afterwards.
                int recycleSize = recycleContainer.m_inventory.NrOfItemsIncludingStacks();
                recycleContainer.m_inventory.RemoveAll();

                // Retrieve an existing prefab from the Valheim hierarchy
                GameObject woodPrefab = PrefabManager.Instance.GetPrefab("Wood");

                // Adds one Wood for every item removed, so 53 items in become 53 Wood.
                recycleContainer.m_inventory.AddItem(woodPrefab, recycleSize);
            }
        }

        private void CreateTrashBin()
        {
            // Load asset that was packed via assetbundler
            AssetBundle trashAssetBundle = AssetUtils.LoadAssetBundleFromResources("trashbinbundle");

            // Create and add a custom piece
            PieceConfig trashConfig = new PieceConfig();
            trashConfig.Name = "Trash Bin";
            trashConfig.PieceTable = "Hammer";
            trashConfig.Category = "Misc";
            // Costs 15 Iron with no per-level cost. The true flag lets the material be recovered
            // when the piece is deconstructed.
            trashConfig.AddRequirement(new RequirementConfig("Iron", 15, 0, true));
            // The prefab name must match an asset inside trashbinbundle.
            PieceManager.Instance.AddPiece(new CustomPiece(trashAssetBundle, "piece_trash_bin", fixReference: false, trashConfig));
        }

        private void CreateRecycleBin()
        {
            // Load asset that was packed via assetbundler
            AssetBundle recycleAssetBundle = AssetUtils.LoadAssetBundleFromResources("recyclingbundle");

            // Create and add a custom piece
            PieceConfig recycleConfig = new PieceConfig();
            recycleConfig.Name = "Recycle Bin";
            recycleConfig.PieceTable = "Hammer";
            recycleConfig.Category = "Misc";
            // Costs 5 Wood, 15 Iron and 10 BronzeNails, all recoverable.
            recycleConfig.AddRequirement(new RequirementConfig("Wood", 5, 0, true));
            recycleConfig.AddRequirement(new RequirementConfig("Iron", 15, 0, true));
            recycleConfig.AddRequirement(new RequirementConfig("BronzeNails", 10, 0, true));
            // The prefab name must match an asset inside recyclingbundle.
            PieceManager.Instance.AddPiece(new CustomPiece(recycleAssetBundle, "piece_recycling_container", fixReference: false, recycleConfig));
        }

        [HarmonyPatch(typeof(Container), "SetInUse")]
        class GoodCitizenMech
        {
            /// <summary>
            /// Runs after SetInUse, with inUse being the state the container was just set to.
            /// Containers are told apart by their piece name, which matches the Name given in the
            /// piece configs. Containers without a Piece are ignored because of the
            /// null-conditional.
            /// </summary>
            [HarmonyPostfix]
            static void ContainerUsagePatch(ref bool inUse, ref Container __instance)
            {
                // Have to double up on code because first UI update wont remove the other Trash Bin's UI Components
                if (inUse == false && __instance.m_piece?.m_name == "Trash Bin")
                {
                    // Closing either kind of bin hides the whole panel, buttons included.
                    mainPanel.SetActive(false);
                }
                if (inUse == false && __instance.m_piece?.m_name == "Recycle Bin")
                {
                    mainPanel.SetActive(false);
                }

                if (inUse == true && __instance.m_piece?.m_name == "Trash Bin")
                {
                    // Records this bin so RecycleClick or TrashClick acts on the one just opened.
                    UpdateTrashInv(__instance);
                    mainPanel.SetActive(true);
                    trashButton.SetActive(true);
                    // Hides the other button, since both occupy the same spot on the panel.
                    recycleButton.SetActive(false);
                }
                if (inUse == true && __instance.m_piece?.m_name == "Recycle Bin")
                {
                    UpdateRecycleInv(__instance);
                    mainPanel.SetActive(true);
                    recycleButton.SetActive(true);
                    // Mirrors the trash branch for the recycle bin.
                    trashButton.SetActive(false);
                }
            }
        }
    }
}
