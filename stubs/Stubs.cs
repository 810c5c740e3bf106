// Stand-in for the Unity engine, the game (RoR2, with its start) with its hooks (On.RoR2) and BepInEx; a small working replacement for EnigmaticThunder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using RoR2;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Only the name and the property dictionary are copied, and the name is kept as it is;
        /// Unity clones the whole material and appends "(Clone)" to its name.
        /// </summary>
        public static Material Instantiate(Material original) => new Material { name = original.name, properties = new Dictionary<string, object>(original.properties) };
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();

        /// <summary>
        /// Only a non-public instance Awake is looked up and run, at once, and nothing such as
        /// Start is ever called; Unity sends Awake of any access and later lifecycle messages too,
        /// and has no new() constraint.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// Both look only in this object's own components list and ignore includeInactive; Unity
        /// also searches child objects and by default skips inactive ones.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object { public GameObject gameObject; }
    public class MonoBehaviour : Component { }
    public class Renderer : Component { }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }
    public enum Color { white, cyan }

    public class Material : Object
    {
        public Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var value) ? value as Texture : null;
    }

    public class AssetBundle : Object
    {
        string[] names;
        /// <summary>
        /// The stream is read as text and split on whitespace into asset names; LoadAsset then
        /// makes a new empty object with that name, whereas Unity reads a binary bundle and returns
        /// the stored asset.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream) => new AssetBundle { names = new StreamReader(stream).ReadToEnd().Split() };
        public T LoadAsset<T>(string name) where T : Object, new() => names.Contains(name) ? new T { name = name } : null;
    }

    public static class Resources
    {
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var asset) ? asset as T : null;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { On }
}

namespace RoR2
{
    public class SkinDef : UnityEngine.Object
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken, unlockableName;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public GameObjectActivation[] gameObjectActivations;
        public MeshReplacement[] meshReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public struct GameObjectActivation { public GameObject gameObject; public bool shouldActivate; }
        public struct MeshReplacement { public Mesh mesh; public Renderer renderer; }
        public struct ProjectileGhostReplacement { }
        public struct MinionSkinReplacement { }
    }

    public class ModelSkinController : MonoBehaviour { public SkinDef[] skins; }

    public class CharacterModel : MonoBehaviour
    {
        public RendererInfo[] baseRendererInfos;
        public struct RendererInfo { public Material defaultMaterial; public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode; public bool ignoreOverlays; public Renderer renderer; }
    }

    public class SurvivorDef { public GameObject bodyPrefab; }

    public static class SurvivorCatalog
    {
        static SurvivorDef[] survivorDefs;
        public static void Init(params SurvivorDef[] defs) => (On.RoR2.SurvivorCatalog.Init ?? (orig => orig()))(() => survivorDefs = defs);
        public static SurvivorDef FindSurvivorDefFromBody(GameObject body) => survivorDefs.First(def => def.bodyPrefab == body);
    }

    public enum BodyIndex { }

    public static class BodyCatalog
    {
        static GameObject[] bodyPrefabs;
        static SkinDef[][] skins;

        public static void Init(params GameObject[] bodies)
        {
            bodyPrefabs = bodies;
            skins = bodies.Select(body => body.GetComponentInChildren<ModelSkinController>().skins).ToArray();
        }

        public static BodyIndex FindBodyIndex(GameObject body) => (BodyIndex)Array.IndexOf(bodyPrefabs, body);
    }

    public static class Game
    {
        public static GameObject Start<TPlugin>() where TPlugin : Component, new()
        {
            var bodies = new[] { Body("CommandoBody"), Body("CrocoBody") };
            BodyCatalog.Init(bodies);
            new GameObject().AddComponent<TPlugin>();
            SurvivorCatalog.Init(bodies.Select(body => new SurvivorDef { bodyPrefab = body }).ToArray());
            return bodies[1];
        }

        static GameObject Body(string name)
        {
            var body = new GameObject { name = name };
            body.AddComponent<ModelSkinController>().skins = new[] { new SkinDef { name = "Default" } };
            body.AddComponent<CharacterModel>().baseRendererInfos = new[] { new CharacterModel.RendererInfo { defaultMaterial = new Material() } };
            for (int i = 0; i < 4; i++)
                body.components.Add(new GameObject().AddComponent<Renderer>());
            Resources.assets["Prefabs/CharacterBodies/" + name] = body;
            return body;
        }
    }
}

namespace On.RoR2
{
    public static class SurvivorCatalog
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);
        public static hook_Init Init;
    }
}

namespace BepInEx
{
    public class BepInPlugin : Attribute { public BepInPlugin(string GUID, string Name, string Version) { } }

    public class BepInDependency : Attribute
    {
        public BepInDependency(string DependencyGUID, DependencyFlags Flags) { }
        public enum DependencyFlags { HardDependency }
    }

    /// <summary>
    /// Unlike BepInEx, this base class gives no Config, Logger or Info.
    /// </summary>
    public abstract class BaseUnityPlugin : MonoBehaviour { }
}

namespace BepInEx.Configuration
{
    public class ConfigFile { }
}

namespace EnigmaticThunder.Modules
{
    public static class Loadouts
    {
        public struct SkinDefInfo
        {
            public SkinDef[] BaseSkins;
            public Sprite Icon;
            public string NameToken, UnlockableName, Name;
            public GameObject RootObject;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
        }

        // Each info field goes to the SkinDef field of the same name in camel case (Name to name).
        public static SkinDef CreateNewSkinDef(SkinDefInfo info)
        {
            var skin = new SkinDef();
            foreach (var field in typeof(SkinDefInfo).GetFields())
                typeof(SkinDef).GetField(char.ToLower(field.Name[0]) + field.Name.Substring(1)).SetValue(skin, field.GetValue(info));
            return skin;
        }

        public static void AddSkinToCharacter(GameObject bodyPrefab, SkinDef skin)
        {
            var controller = bodyPrefab.GetComponentInChildren<ModelSkinController>();
            controller.skins = controller.skins.Append(skin).ToArray();
        }
    }
}

namespace EnigmaticThunder.Util
{
    public static class Reflection
    {
        public static T GetFieldValue<T>(Type type, string name) => (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        public static void SetFieldValue<T>(Type type, string name, T value) => type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }
}
