/*
 * Starts the game with the Godzilla plugin and checks the second skin of the returned body: its
 * name, that BodyCatalog's private skins table holds the same array, its mesh swap on the third
 * renderer, its activation of the fourth renderer's object, its _EmPower value of 1.2, and that a
 * second plugin instance keeps MainAssetBundle.
 */
#:package xunit.v3@4.0.3
#:project ../src/Godzilla.csproj
using EnigmaticThunder.Util;
using RoR2;
using UnityEngine;
using Xunit;

public class PluginTests
{
    [Fact]
    public void AddsGodzillaSkinToAcrid()
    {
        var acrid = Game.Start<Godzilla.Godzilla>();
        var skins = acrid.GetComponentInChildren<ModelSkinController>().skins;
        var godzilla = skins[1];
        var renderers = acrid.GetComponentsInChildren<Renderer>(true);
        Assert.Equal("Godzilla", godzilla.name);
        Assert.Same(skins, Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins")[1]);
        Assert.Equal("Godzilla_Mesh", godzilla.meshReplacements[0].mesh.name);
        Assert.Same(renderers[2], godzilla.meshReplacements[0].renderer);
        Assert.Same(renderers[3].gameObject, godzilla.gameObjectActivations[0].gameObject);
        Assert.Equal(1.2f, godzilla.rendererInfos[0].defaultMaterial.properties["_EmPower"]);
        var bundle = Godzilla.Godzilla.MainAssetBundle;
        new GameObject().AddComponent<Godzilla.Godzilla>();
        Assert.Same(bundle, Godzilla.Godzilla.MainAssetBundle);
    }
}
