/*
 * Loads an embedded asset bundle once when the plugin wakes, then hooks survivor catalog
 * initialization so that a new skin is built for the CrocoBody survivor after the game's own setup
 * has run. The skin uses a material cloned from CommandoBody, with textures, a mesh and an icon
 * taken from the bundle. It hides one child object and swaps the mesh on another. Finally, the
 * body catalog's private skins table is overwritten for that body with the skin controller's skins
 * array, read after AddSkinToCharacter has run.
 */
using BepInEx;
using BepInEx.Configuration;
using EnigmaticThunder.Modules;
using EnigmaticThunder.Util;
using RoR2;
using System;
using System.Reflection;
using UnityEngine;
using static EnigmaticThunder.Modules.Loadouts;


namespace Godzilla
{
    [BepInDependency("com.EnigmaDev.EnigmaticThunder", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin("com.Garterio.GodzillaAcrid", "GodzillaAcrid", "1.1.0")]
    public class Godzilla : BaseUnityPlugin
    {


        /// <summary>
        /// Static and null until Awake fills it; AddGodzilla reads the material, mesh and icon from
        /// it.
        /// </summary>
        public static AssetBundle MainAssetBundle;



        private void Awake()
        {
            // Because the field is static, this check loads the bundle at most once per process.
            if (MainAssetBundle == null)
            {
                // The resource name must match the manifest name of the embedded bundle exactly.
                using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Godzilla.godzilla"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                }
            }

            On.RoR2.SurvivorCatalog.Init += (orig) => {

                // The original init runs first, so the survivor catalog is filled before
                // AddGodzilla looks up the CrocoBody survivor in it.
                orig();
                AddGodzilla();
            };
    }

        private void AddGodzilla()
        {
            
            GameObject acridBody = Resources.Load<GameObject>("prefabs/characterbodies/CrocoBody");
            
            SurvivorDef acridSurvivorDef = SurvivorCatalog.FindSurvivorDefFromBody(acridBody);
            GameObject bodyPrefab = acridSurvivorDef.bodyPrefab;
            // Inactive renderers are included, so the fixed indices 2 and 3 used below depend on
            // the prefab's child order.
            Renderer[] rendererInfos = bodyPrefab.GetComponentsInChildren<Renderer>(true);
            ModelSkinController modelSkinController = bodyPrefab.GetComponentInChildren<ModelSkinController>();
            GameObject rootObject = modelSkinController.gameObject;

            //main material
            Material mainMat = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);

            // The bundle's "Mat" material is only a texture source. Its diffuse, emission and bump
            // maps are copied into the cloned shader's own property names.
            mainMat.SetColor("_Color", Color.white);
            mainMat.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("Mat").GetTexture("_MainTex"));

            mainMat.SetColor("_EmColor", Color.cyan);
            mainMat.SetFloat("_EmPower", 1.2f);
            mainMat.SetTexture("_EmTex", MainAssetBundle.LoadAsset<Material>("Mat").GetTexture("_EmissionMap"));

            mainMat.SetFloat("_NormalStrength", 1f);
            mainMat.SetTexture("_NormalTex", MainAssetBundle.LoadAsset<Material>("Mat").GetTexture("_BumpMap"));

            // The new skin builds on skins[0], the body's first skin. Its unlockable name is
            // empty.
            SkinDefInfo acrid_Godzilla = new SkinDefInfo
            {
                Icon = MainAssetBundle.LoadAsset<Sprite>("icon"),
                Name = "Godzilla",
                NameToken = "Godzilla",

                RootObject = rootObject,

                BaseSkins = new SkinDef[]
                {
                    modelSkinController.skins[0]
                },
                UnlockableName = "",

                GameObjectActivations = new SkinDef.GameObjectActivation[]
                {
                    new SkinDef.GameObjectActivation
                    {
                        // This child object is switched off while the skin is applied.
                        gameObject = rendererInfos[3].gameObject,
                        shouldActivate = false,
                    }
                },

                RendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = mainMat,
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = rendererInfos[2]
                    }
                },
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        mesh = MainAssetBundle.LoadAsset<Mesh>("Godzilla_Mesh"),
                        renderer = rendererInfos[2]
                    }
                },
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[]
                {

                },
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[]
                {

                }
            };

            SkinDef Godzilla = EnigmaticThunder.Modules.Loadouts.CreateNewSkinDef(acrid_Godzilla);

            AddSkinToCharacter(bodyPrefab, Godzilla);

            var modSkins = modelSkinController.skins;

            // The catalog's private static skins field is read by reflection, replaced at this
            // body's index, and written back.
            SkinDef[][] bodyPrefabSkins = EnigmaticThunder.Util.Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");
            bodyPrefabSkins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = modSkins;
            EnigmaticThunder.Util.Reflection.SetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins", bodyPrefabSkins);

        }



    }
}
