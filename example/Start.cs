/*
 * Starts the game with the Godzilla plugin and prints the returned body's skin names.
 */
#:project ../src/Godzilla.csproj
foreach (var skin in RoR2.Game.Start<Godzilla.Godzilla>().GetComponentInChildren<RoR2.ModelSkinController>().skins)
    System.Console.WriteLine(skin.name);
