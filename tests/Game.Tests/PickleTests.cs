/*
 * Drives a new game to the alley and presses inspector buttons through the host's command runner,
 * then checks the scene objects those buttons change. Both tests start from ToAlley, which replays
 * a fixed key route, so they depend on that route still ending in the alley. The first test checks
 * tile colliders, layers, rain flags and names, then the combined sprite renderer's material and
 * texture. The second checks the rain brightness on sprites and on the footsteps material, and
 * where the camera lands.
 */
using System.Linq;
using Code.Game.CameraUtils;
using Code.Game.Pickle;
using Code.Utils;
using Host;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PickleTests
    {
        /// <summary>New Game, then through the docks gate to the alley, where the inspector buttons are pressed.</summary>
        private static GameHost ToAlley()
        {
            var game = Play.Start();
            // The steps run in this order; a change to any key, count or wait can leave the player
            // somewhere other than the alley, and the lookups below would not find its objects.
            game.Do("Return", "wait 2.5", "Return", "wait 1", "Return", "wait 2", "hold RightArrow 93", "Return", "wait 3");
            return game;
        }

        [Fact]
        public void ThePickleToolsGiveTheFloorCollidersAndRainResetTilePositionsAndRebindTheBakedTiles()
        {
            var game = ToAlley();
            var floor = GameObject.Find("AlleyFloor").GetComponentsInChildren<PickleTile>();
            var walls = GameObject.Find("AlleyWalls").GetComponentsInChildren<PickleTile>();
            // Two tiles get a wrong position so that ResetTilePositionsFromName has something to
            // restore; the name check below then covers them.
            floor[1].TilePosition = walls[0].TilePosition = new Point(9, 9);
            var buttons = new[] { "CreateMissingColliders", "SetAllTilesAsRainTiles", "ResetTilePositionsFromName" };
            // Six commands run, each of the three buttons on each layer, and their outputs joined
            // together must be empty.
            Assert.Equal("", string.Concat(new[] { "AlleyFloor", "AlleyWalls" }.SelectMany(l => buttons.Select(b => game.Run($"button {l} {b}")))));
            Assert.All(floor, t =>
            {
                var box = t.GetComponent<BoxCollider>();
                // Each floor tile must get a 32x32x4 box centred at half its size, (16, 16, 2),
                // the Floor layer and rain; one tuple reports all four values in a single failure.
                Assert.Equal((new Vector3(32, 32, 4), new Vector3(16, 16, 2), "Floor", true), (box.size, box.center, LayerMask.LayerToName(t.gameObject.layer), t.HasRain));
            });
            // Wall tiles get no collider and no rain and stay on layer 0, so the buttons change
            // only the floor.
            Assert.All(walls, t => Assert.Equal((false, 0, false), (t.GetComponent<BoxCollider>() != null, t.gameObject.layer, t.HasRain)));
            Assert.All(floor.Concat(walls), t => Assert.Equal(t.name, $"{t.TilePosition.x} - {t.TilePosition.y}"));

            var tilemap = Object.FindObjectOfType<PickleTilemap>();
            var combined = GameObject.Find("CombinedSprites").GetComponent<MeshRenderer>();
            // Each press starts from a cleared material and property block, so a pass shows that
            // this button set them and the previous press did not.
            foreach (var press in new[] { "button AlleyTilemap ResetTilemapRenderers", "button SceneInitializer ResetAllBakedTextures" })
            {
                combined.sharedMaterial = null;
                combined.SetPropertyBlock(null);
                game.Run(press);
                Assert.Equal((tilemap.TileMaterial, (Texture)tilemap.TileMaps[0]), (combined.sharedMaterial, combined.block.Get<Texture>("_MainTex", null)));
            }
        }

        [Fact]
        public void TheInitializerReappliesTheRainBrightnessAndTheCameraJumpsToItsTarget()
        {
            var game = ToAlley();
            Object.FindObjectOfType<Code.Game.Behaviours.SceneInitializerBehaviour>().RainTileBrightness = 2;
            Assert.Contains("sprite: alley_floor [_Brightness=2]", game.Do("button SceneInitializer SetRainTileBrightness", "screen"));
            // The footsteps material ends at 3.2 rather than the 2 set above, compared to four
            // decimal places.
            Assert.Equal(3.2f, Engine.Art<Material>("Footsteps").GetFloat("_Brightness"), 4);

            GameObject.Find("Player").transform.position = new Vector3(100.4f, 0, 50.6f);
            game.Run("button CameraContainerRainy GoToTarget");
            // The player stands at x 100.4 but the camera lands at x 100, so it is not placed at
            // the raw player position.
            Assert.Equal(new Vector3(100, 500, -815), Object.FindObjectOfType<CameraFollow>().transform.localPosition);
        }
    }
}
