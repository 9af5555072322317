// Stand-in for the Jotunn modding library: the managers, configs and entities that the plugin
// calls, working on the engine and game stand-ins.
using System.Reflection;
using System.Runtime.CompilerServices;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Jotunn
{
    public class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }

    public static class Logger
    {
        public static void LogInfo(object data) => Console.WriteLine($"[Info] {data}");
    }
}

namespace Jotunn.Configs
{
    public record RequirementConfig(string Item, int Amount, int AmountPerLevel, bool Recover);

    public class PieceConfig
    {
        public string Name;
        public string PieceTable;
        public string Category;
        public readonly List<RequirementConfig> Requirements = new();

        public void AddRequirement(RequirementConfig requirement) => Requirements.Add(requirement);
    }
}

namespace Jotunn.Entities
{
    public class CustomLocalization { }

    public class CustomPiece
    {
        public GameObject PiecePrefab;
        public PieceConfig Config;

        /// <summary>
        /// fixReference is ignored here, while Jotunn uses it to replace mock references in the
        /// prefab with the game's own objects.
        /// </summary>
        public CustomPiece(AssetBundle assetBundle, string assetName, bool fixReference, PieceConfig pieceConfig)
        {
            PiecePrefab = assetBundle.LoadAsset<GameObject>(assetName);
            PiecePrefab.GetComponent<Piece>().m_name = pieceConfig.Name;
            Config = pieceConfig;
        }
    }
}

namespace Jotunn.Managers
{
    public class LocalizationManager
    {
        public static readonly LocalizationManager Instance = new();
        public CustomLocalization GetLocalization() => new();
    }

    public class PieceManager
    {
        public static readonly PieceManager Instance = new();
        public readonly List<CustomPiece> Pieces = new();

        public void AddPiece(CustomPiece customPiece) => Pieces.Add(customPiece);
    }

    public class PrefabManager
    {
        public static readonly PrefabManager Instance = new();
        public GameObject GetPrefab(string name) => ObjectDB.Items.GetValueOrDefault(name);
    }

    public class GUIManager
    {
        public static readonly GUIManager Instance = new();
        public static GameObject CustomGUIFront;
        public static event Action OnCustomGUIAvailable;

        // Called by the host once its GUI is up.
        public static void GUIAvailable()
        {
            CustomGUIFront = new GameObject("CustomGUIFront");
            OnCustomGUIAvailable?.Invoke();
        }

        /// <summary>
        /// Both creators here ignore the anchors, position, size, drag flag and button text and
        /// make a bare GameObject under the parent, unlike Jotunn, which builds a laid-out panel
        /// and a labelled button.
        /// </summary>
        public GameObject CreateWoodpanel(Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 position, float width, float height, bool draggable) =>
            Create("Woodpanel", parent);

        public GameObject CreateButton(string text, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 position, float width, float height)
        {
            GameObject button = Create(text, parent);
            button.AddComponent(typeof(Button));
            return button;
        }

        private static GameObject Create(string name, Transform parent)
        {
            var created = new GameObject(name);
            created.transform.SetParent(parent);
            return created;
        }
    }
}

namespace Jotunn.Utils
{
    public static class AssetUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AssetBundle LoadAssetBundleFromResources(string bundleName)
        {
            using var stream = Assembly.GetCallingAssembly().GetManifestResourceStream(bundleName);
            return new AssetBundle { text = new StreamReader(stream).ReadToEnd() };
        }
    }
}
