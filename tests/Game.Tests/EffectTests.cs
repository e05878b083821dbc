/*
 * Drives the running game through scripted key presses and waits, then checks the visual effects
 * it produces: post-processing passes, shader and material values, camera shake, fades, animation
 * start times and the battle layout. Helper methods chain into each other, so NewGame leads
 * through FromTitles to the docks and ToBattle builds on a development NewGame unless given a game
 * already in progress. Most checks read live objects through WorldController.Instance or
 * BattleController.Instance. Others read PostProcessFrame.Last, the commands recorded for the most
 * recent rendered frame.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Game;
using Code.Game.Battle;
using Code.Game.Battle.Behaviours;
using Code.Game.Behaviours;
using Code.Game.PostProcessing;
using Code.Game.PostProcessing.Fisheye;
using Host;
using KinoPostProcessing.Glitch;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

namespace Game.Tests
{
    public class EffectTests
    {
        /// <summary>
        /// Read fresh on every use, so it is null until a world exists. FromTitles relies on that
        /// in its await.
        /// </summary>
        private static WorldController World => WorldController.Instance;

        /// <summary>New Game from the titles, through the instructions, to the docks as they start to fade in.</summary>
        private static GameHost NewGame(bool debug = false)
        {
            // The first Return leaves the splash, and the 2.5 second wait lets the title menu
            // settle before FromTitles takes over.
            var game = Play.Start(debug);
            game.Do("Return", "wait 2.5");
            return FromTitles(game);
        }

        private static GameHost FromTitles(GameHost game)
        {
            game.Do("Return", "wait 1", "Return");
            // Blocks until a world has loaded and entered its fade-in, so callers start from the
            // first moment of the docks rather than after a fixed delay.
            game.Await(() => World != null && World.WorldState == WorldState.Fade);
            return game;
        }

        /// <summary>A development build warped (9) to the test map, where 8 starts the boss's fight (the drones' to the left).</summary>
        private static GameHost ToBattle(GameHost game = null, bool drones = false)
        {
            // Defaults to a new development game, because only that build responds to the 9 warp
            // key.
            game ??= NewGame(true);
            game.Do("wait 2", "9", "wait 4");
            // Holding left for 90 frames walks to the drones, and the two Returns get through
            // their dialog, so 8 then starts that fight instead of the boss's.
            if (drones) game.Do("hold LeftArrow 90", "wait 0.3", "Return", "wait 0.3", "Return");
            game.Do("8");
            return game;
        }

        /// <summary>Through the battle's tutorial to the player's first turn, the menu on Attack.</summary>
        private static void FirstTurn(GameHost game)
        {
            // The tutorial's first text is the signal that the battle GUI is up. The two Returns
            // that follow page through the tutorial.
            game.Await(() => game.Run("screen").Contains("text: Your turn timer fills"));
            game.Do("wait 0.3", "Return", "wait 0.3", "Return");
            game.Await(() => game.Run("screen").Contains("selected: Attack"));
        }

        /// <summary>From the docks through the alley to the plaza, past its opening cutscene's dialog.</summary>
        private static void ToPlaza(GameHost game) =>
            game.Do("wait 2", "hold RightArrow 90", "Return", "wait 3", "hold RightArrow 160", "Return", "wait 7", "Return", "wait 1");

        /// <summary>
        /// First throws if the renderer's property block has no value under that name, so a missing
        /// shader property fails the test at this point.
        /// </summary>
        private static object Block(Renderer r, string name) => r.block.ByName().First(v => v.Key == name).Value;

        private static float Float(Material m, string name) => m.GetFloat(name);

        /// <summary>The values of the effect's last blit, the one through its own shader.</summary>
        private static Dictionary<string, object> Pass(string effect) =>
            PostProcessFrame.Last.Single(e => e.Name == effect).Commands.Last(c => c.Kind == "Blit").Properties;

        [Fact]
        public void TheBattleTransitionDrawsTheGlitchVolumeThroughItsShadersThenFadesToBlack()
        {
            var game = ToBattle();
            // One second into the transition the glitch volume is still fully on, and the later
            // waits add up to its end.
            game.Do("wait 1");
            var volume = World.BattleGlitch.PostProcessVolume;
            volume.profile.TryGetSettings(out Fisheye fisheye);
            volume.profile.TryGetSettings(out Whirl whirl);
            volume.profile.TryGetSettings(out ZoomBlur zoom);
            volume.profile.TryGetSettings(out AnalogGlitch analog);
            Assert.Equal(1, volume.weight);
            Assert.InRange(analog.ScanLineJitter.value, 0.1f, 0.7f);
            // The sum is non-zero as long as at least one of the two distortions is active at that
            // moment.
            Assert.NotEqual(0, zoom.Strength.value + fisheye.StrengthX.value);
            // Each fisheye strength is multiplied by this factor. The x strength is also scaled by
            // 1280/720, so StrengthX 0.5 gives about 0.5 × 1.778 × 0.15625 ≈ 0.139.
            var max = 0.15625f;
            // The expected vector repeats its x and y pair twice, and the shader's value is
            // compared against it exactly.
            Assert.Equal(new Vector4(fisheye.StrengthX * 1280 / 720f * max, fisheye.StrengthY * max, fisheye.StrengthX * 1280 / 720f * max, fisheye.StrengthY * max), Pass("Fisheye")["_Intensity"]);
            // The profile's settings and the values each shader received are compared as tuples,
            // so one assertion checks both the whirl and the zoom.
            Assert.Equal((whirl.Angle.value, zoom.Strength.value), ((float)Pass("Whirl")["_Angle"], (float)Pass("ZoomBlur")["_Strength"]));
            Assert.Equal(analog.ScanLineJitter.value, Pass("AnalogGlitch")["_ScanLineJitter"]);

            // Roughly 2.1 seconds after the fight starts, the camera overlay is fully black.
            game.Do("wait 1.1");
            Assert.Equal(Color.black, World.CameraFade.OverlayImage.color);
            Assert.Contains("scene: Battle (2)", game.Do("wait 1", "screen"));
            // The volume is weighted back to zero once the battle scene has loaded, so the glitch
            // does not carry into the fight.
            Assert.Equal(0, volume.weight);
        }

        [Fact]
        public void TheResultsScreenBlursTheBattleThroughBlurEffectAndTheBackdropsNoiseGoesWithTheBattle()
        {
            var game = ToBattle(drones: true);
            FirstTurn(game);
            var noise = (Texture2D)Block(BattleController.Instance.BattleBackdrop.Background, "_NoiseTexture");
            // With every enemy at 1 health, any hit defeats it, so the loop below only needs to
            // keep choosing Attack.
            foreach (var enemy in BattleController.Instance.EnemyActors) enemy.CharacterSheet.Health = 1;
            Assert.DoesNotContain("effect: Blur", game.Run("screen"));
            // Each poll attacks whenever the menu is back on Attack. It returns true once the
            // results text shows, however many turns that takes.
            game.Await(() =>
            {
                if (game.Run("screen").Contains("selected: Attack")) game.Do("Return", "wait 0.2", "Return");
                return game.Run("screen").Contains("text: Intrusion repelled");
            });
            // The order is asserted exactly. The effect downsamples into two temporary 640x360
            // targets and ping-pongs passes 1 and 2 twice, first with blur size 1.5 and then 2.5.
            // It copies the result back to the camera target and releases both targets.
            Assert.Equal(new[]
            {
                "GetTemporaryRT _BlurDownsampledTextureId 640x360 depth 0 ARGB32 Default Bilinear",
                "GetTemporaryRT _BlurBlurredTextureId 640x360 depth 0 ARGB32 Default Bilinear",
                "Blit CameraTarget -> _BlurDownsampledTextureId shader Hidden/PELTEFEN/PostProcessing/Blur pass 0 (_BlurSize 1.5)",
                "Blit _BlurDownsampledTextureId -> _BlurBlurredTextureId shader Hidden/PELTEFEN/PostProcessing/Blur pass 1 (_BlurSize 1.5)",
                "Blit _BlurBlurredTextureId -> _BlurDownsampledTextureId shader Hidden/PELTEFEN/PostProcessing/Blur pass 2 (_BlurSize 1.5)",
                "Blit _BlurDownsampledTextureId -> _BlurBlurredTextureId shader Hidden/PELTEFEN/PostProcessing/Blur pass 1 (_BlurSize 2.5)",
                "Blit _BlurBlurredTextureId -> _BlurDownsampledTextureId shader Hidden/PELTEFEN/PostProcessing/Blur pass 2 (_BlurSize 2.5)",
                "Blit _BlurDownsampledTextureId -> CameraTarget shader Hidden/PostProcessing/Copy pass 0",
                "ReleaseTemporaryRT _BlurDownsampledTextureId",
                "ReleaseTemporaryRT _BlurBlurredTextureId",
            }, PostProcessFrame.Last.Single(e => e.Name == "Blur").Commands.Select(c => c.ToString()));
            // Confirming the results returns the player to the test map scene.
            Assert.Contains("scene: test_all_enemies (6)", game.Do("Return", "wait 0.1", "Return", "wait 5", "screen"));
            // Unity's overloaded == reports a destroyed texture as null, so this passes once the
            // noise texture has been destroyed along with the battle.
            Assert.True(noise == null);
        }

        [Fact]
        public void TheMapFadesInAndCallsBackAndTheFountainsShakeEndsEarlyAtRest()
        {
            var game = NewGame();
            var overlay = World.CameraFade.OverlayImage;
            game.Do("wait 0.5");
            // Half a second in, the overlay is partly transparent, so the fade is in progress
            // rather than jumped.
            Assert.InRange(overlay.color.a, 0.1f, 0.9f);
            Assert.Equal(WorldState.Fade, World.WorldState);
            game.Do("wait 0.6");
            // By 1.1 seconds the fade has finished. The overlay is disabled and the world has
            // moved to Gameplay.
            Assert.Equal((false, WorldState.Gameplay), (overlay.enabled, World.WorldState));

            ToPlaza(game);
            var camera = World.CameraShake.transform;
            // The walk reaches the fountain and Return interacts with it, which starts the camera
            // shake.
            game.Do("hold UpArrow 15", "hold RightArrow 60", "Return", "wait 0.5");
            Assert.NotEqual(Vector3.zero, camera.localPosition);
            game.Do("wait 2");
            // By 2.5 seconds the shake is over. The check at 3.5 seconds shows the camera stays at
            // rest once it has stopped.
            Assert.Equal(Vector3.zero, camera.localPosition);
            game.Do("wait 1");
            Assert.Equal(Vector3.zero, camera.localPosition);
        }

        [Fact]
        public void AHitPlaysAtTheDamagePointShakesAndFlashesThenTheEffectGoesAndAllComesBackToRest()
        {
            var game = ToBattle(drones: true);
            FirstTurn(game);
            // Each drone's damage center point is recorded before the attack, so the hit can be
            // checked against the enemy it actually landed on.
            var points = BattleController.Instance.EnemyActors.ToDictionary(a => a, a => a.GetComponentsInChildren<ActorCenterPoint>().First(p => p.CenterPointType == CenterPointType.Damage).transform.position);
            game.Do("Return", "wait 0.2", "Return");
            game.Await(() => Object.FindObjectOfType<BattleDamage>() != null);
            var hit = Object.FindObjectOfType<BattleDamage>();
            // The hit's parent sits at the damage point, shifted back by the hit's offset and by
            // one unit in z.
            Assert.Equal(points[hit.Actor] - new Vector3(hit.PositionOffset.x, hit.PositionOffset.y, 1), hit.transform.parent.position);

            var gui = BattleController.Instance.BattleGuiManager;
            var grid = gui.TopGridScroll.GetComponent<UIColorFlash>();
            var camera = Camera.main.transform;
            game.Await(() => gui.BattleFlash.Image.color.a > 0);
            // One more frame lets the grid's color flash start after the screen flash.
            game.Frames(1);
            Assert.NotEqual(grid.ImageColor, grid.Image.color);
            game.Do("wait 0.4");
            Assert.NotEqual(Vector3.zero, camera.localPosition);
            // Unity's overloaded == treats the destroyed effect object as null.
            Assert.True(hit == null && hit.Parent == null);
            Assert.Equal(new Color(0, 0, 0, 0), gui.BattleFlash.Image.color);
            game.Do("wait 2.6");
            // Three seconds after the hit, the camera shake and the grid color have both returned
            // to rest.
            Assert.Equal((Vector3.zero, grid.ImageColor), (camera.localPosition, grid.Image.color));

            // Without a damage point the effect plays over the middle of the actor's sprite.
            var drone = points.Keys.First();
            // The damage point is destroyed, and the next frame lets that destruction take effect
            // before the effect is created by hand.
            Object.Destroy(drone.GetComponentsInChildren<ActorCenterPoint>().First(p => p.CenterPointType == CenterPointType.Damage).gameObject);
            game.Frames(1);
            var fx = BattleController.Instance.PlayerActor.GetComponent<Code.Game.Battle.Actions.Software.AttackAction>().CreateActionFx(drone).GetComponentInChildren<BattleDamage>();
            // With no damage point, the effect is placed at the sprite bounds center in world
            // space, again minus the offset and one unit in z.
            Assert.Equal(drone.transform.position + drone.SpriteRenderer.sprite.bounds.center - new Vector3(fx.PositionOffset.x, fx.PositionOffset.y, 1), fx.transform.parent.position);
        }

        [Fact]
        public void TheTitleTheBackdropAndTheHologramPushTheirGlitchValuesToTheirMaterials()
        {
            var game = Play.Start(true);
            game.Do("Return", "wait 2.5");
            var title = GameObject.Find("Logo").GetComponent<TitleGlitchBehaviour>().Material;
            var seen = new HashSet<(string, float)>();
            // The title is sampled once per frame for 240 frames to catch the randomized glitch
            // toggles.
            for (int i = 0; i < 240; i++)
            {
                game.Frames(1);
                // There are four flags. Reaching eight distinct flag and value pairs means the
                // flags changed value across the frames, and two values for each flag gives
                // exactly eight.
                foreach (var flag in new[] { "_DisplaceEnabled", "_BlockEnabled", "_ScanXEnabled", "_ScanYEnabled" }) seen.Add((flag, Float(title, flag)));
                Assert.InRange(Float(title, "_BlockAmount"), 4, 32);
                Assert.InRange(Float(title, "_DisplaceX"), 0, 0.3f);
                Assert.InRange(Float(title, "_ScanYAmount1"), 0, 0.3f);
            }
            Assert.Equal(8, seen.Count);

            FromTitles(game);
            var hologram = GameObject.Find("Hologram").GetComponent<SpriteRenderer>();
            game.Do("wait 3.5");
            // About 3.5 seconds after the docks fade in, the hologram's melt time is partway
            // through its 1.5 second duration.
            var melting = Float(hologram.sharedMaterial, "_CurrentTime");
            Assert.InRange(melting, 0.1f, 1.5f);
            Assert.Equal((16f, 1.5f), (Float(hologram.sharedMaterial, "_Columns"), Float(hologram.sharedMaterial, "_Duration")));
            game.Do("wait 2");
            var melted = Float(hologram.sharedMaterial, "_CurrentTime");
            // The clock stops at the 1.5 second duration, allowing up to about one frame of
            // overshoot, and then holds that value.
            Assert.InRange(melted, 1.5f, 1.52f);
            game.Do("wait 1");
            Assert.Equal(melted, Float(hologram.sharedMaterial, "_CurrentTime"));

            ToBattle(game);
            game.Do("wait 4");
            var backdrop = BattleController.Instance.BattleBackdrop.Background;
            // The backdrop's noise texture, size values, pixel size and glitch intensity all
            // arrive through the renderer's property block.
            var noise = (Texture2D)Block(backdrop, "_NoiseTexture");
            var size = ((RectTransform)backdrop.transform).rect.size;
            Assert.Equal((size.x, size.y, 2f, 0.25f), (Block(backdrop, "_ImageSizeX"), Block(backdrop, "_ImageSizeY"), Block(backdrop, "_PixelSize"), Block(backdrop, "_GlitchIntensity")));
            // The noise texture is sized to the backdrop rect truncated to whole pixels.
            Assert.Equal((noise.width, noise.height), ((int)size.x, (int)size.y));
            game.Do("wait 1");
            // Assert.Same shows the texture is the same instance a second later rather than
            // regenerated.
            Assert.Same(noise, Block(backdrop, "_NoiseTexture"));
        }

        [Fact]
        public void TheRainTakesItsBrightnessAndStartsPartWayAndThePlazaLightsPulseAndFlicker()
        {
            var game = NewGame();
            game.Do("wait 2", "hold RightArrow 90", "Return");
            game.Await(() => GameObject.Find("Rain") != null);
            // One frame after the rain object appears, its animator has a current state to read.
            game.Frames(1);
            var rain = GameObject.Find("Rain").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
            // A normalized time already above zero shows the rain animation starts partway through
            // its cycle.
            Assert.InRange(rain, 0.05f, 0.72f);
            game.Do("wait 3");
            foreach (var tile in new[] { "Tilemap", "0 - 0", "1 - 1" }) Assert.Equal(0.8f, Float(GameObject.Find(tile).GetComponent<SpriteRenderer>().sharedMaterial, "_Brightness"));

            game.Do("hold RightArrow 160", "Return", "wait 7", "Return", "wait 1");
            var lamp = GameObject.Find("Lamp").GetComponent<Light>();
            var neon = GameObject.Find("NeonLight").GetComponent<Light>();
            var intensities = new HashSet<float>();
            var neonStates = new HashSet<(bool, bool, bool)>();
            // The lamp and the neon sign are sampled every frame for 600 frames to catch both the
            // pulse and the flicker.
            for (int i = 0; i < 600; i++)
            {
                game.Frames(1);
                intensities.Add(lamp.intensity);
                neonStates.Add((neon.enabled, GameObject.Find("NeonOn") != null, GameObject.Find("NeonOff") != null));
            }
            Assert.InRange(intensities.Min(), 0.6f, 0.8f);
            Assert.InRange(intensities.Max(), 1f, 1.2f);
            // The neon only ever shows as all off or all on. OrderBy puts false before true, so
            // the order of the two states matches the expected array.
            Assert.Equal(new[] { (false, false, true), (true, true, false) }, neonStates.OrderBy(s => s.Item1));
        }

        [Fact]
        public void TheBuoysStartTheirBobPartWayThroughOneAtHalfTheOtherAtRandom()
        {
            NewGame();
            // The buoys are found by name. Index 0 is assumed to be the one that starts at half,
            // and index 1 the randomized one.
            var buoys = Object.FindObjectsOfType<Animator>().Where(a => a.name == "Buoy").ToArray();
            float At(int i) => buoys[i].GetCurrentAnimatorStateInfo(0).normalizedTime;
            var random = buoys[1].GetComponent<RandomizeAnimationStart>().NormalisedTime;
            Assert.InRange(random, 0.01f, 0.99f);
            // Both animators have run for the same time, so subtracting each one's start offset
            // leaves equal values, checked to four decimals.
            Assert.Equal(At(0) - 0.5f, At(1) - random, 4);
            // At(0) has only just passed its 0.5 start, which shows little time has gone by since
            // the docks loaded.
            Assert.InRange(At(0), 0.5f, 0.6f);
        }

        [Fact]
        public void TheTitleDioramaIsStretchedForTheTiltAndTheDocksTileMeshesGetTheTileTexture()
        {
            var game = Play.Start();
            game.Do("Return", "wait 2.5");
            var stretched = new Vector3(1, 2, 1.1547f);
            // The scales are compared as strings, so they match at Vector3.ToString's rounding
            // instead of as exact floats.
            foreach (var part in new[] { "Tilemap", "Scenery", "Figure" }) Assert.Equal(stretched.ToString(), GameObject.Find(part).transform.localScale.ToString());
            Assert.Equal(34.641f, GameObject.Find("Figure").transform.position.z, 3);

            FromTitles(game);
            var meshes = GameObject.Find("Tilemap").GetComponentsInChildren<MeshRenderer>();
            Assert.Equal(2, meshes.Length);
            // Each mesh's property block must carry the docks tileset as its main texture and
            // white as its color.
            foreach (var mesh in meshes) Assert.Equal(("docks_tileset", Color.white), (((Texture2D)Block(mesh, "_MainTex")).name, (Color)Block(mesh, "_Color")));
        }

        [Fact]
        public void TheBattleIsLaidOutAgainForANewRenderSizeOnEvenPixelsOverAnimatedGridLinesAndTheFiveBackdropLayers()
        {
            var game = ToBattle();
            // The null-conditional covers the frames before a BattleController exists.
            game.Await(() => BattleController.Instance?.BattleBackdrop.BattleBackdropSet != null);
            var battle = BattleController.Instance;
            var enemies = battle.BattleEnemyController;
            Assert.Equal(new Vector2(100, -20), enemies.EnemyPositionPanel.anchoredPosition);
            var set = battle.BattleBackdrop.BattleBackdropSet;
            var layers = battle.BattleBackdrop;
            // All five layers are checked in order from Sky to Near, each against the sprite of
            // the same name in the chosen set.
            Assert.Equal(new[] { set.Sky, set.Background, set.Far, set.Mid, set.Near }, new[] { layers.Sky, layers.Background, layers.Far, layers.Mid, layers.Near }.Select(l => l.sprite));

            var across = (RectTransform)GameObject.Find("GridLineAcross").transform;
            var down = GameObject.Find("GridLineDown").GetComponent<LineRenderer>();
            // While the line is still animating, its end point lies between 200 and 290 on x.
            // After the 60 frames below it rests at (40, -120).
            Assert.InRange(down.GetPosition(1).x, 200, 290);
            var ys = new HashSet<float>();
            // Each iteration samples first and then advances a frame, so the first sample is taken
            // before any frame passes.
            for (int i = 0; i < 60; i++, game.Frames(1)) ys.Add(across.anchoredPosition.y);
            // Enumerable.Range(-40, 40) gives -40 through -1. Over 60 frames, the across line
            // takes exactly those 40 whole-pixel heights and nothing else.
            Assert.Equal(Enumerable.Range(-40, 40).Select(y => (float)y), ys.OrderBy(y => y));
            Assert.Equal(new Vector3(40, -120, 0), down.GetPosition(1));

            var camera = battle.BattleGuiManager.MainCamera;
            game.Do("window 1920 1080", "wait 0.1");
            // An orthographic size of 135 shows 270 units vertically, so a 1080 high window draws
            // the 480x270 canvas at four times its size.
            Assert.Equal(135, camera.orthographicSize);
            Assert.Equal(new Vector2(480, 270), ((RectTransform)GameObject.Find("WorldCanvas").transform).sizeDelta);
            foreach (var actor in battle.GetAliveEnemies().Append(battle.PlayerActor))
            {
                var seen = camera.WorldToScreenPoint(actor.transform.position);
                // Every living enemy and the player must project strictly inside the new 1920x1080
                // window.
                Assert.True(seen.x is > 0 and < 1920 && seen.y is > 0 and < 1080, $"{actor.name} out of view at {seen}");
            }
        }
    }
}
