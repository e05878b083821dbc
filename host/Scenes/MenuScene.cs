// Scene 3, the main menu: MenuBehaviour with its splash, titles (the logo glitching), new-game confirmation,
// instructions and loading icon, the fade overlay, and an EventSystem driven by InControl's module and the
// game's adapter; behind the titles the tilted camera looks at a small docks, stretched for its tilt.
using Code.Game.Behaviours;
using Code.Game.CameraUtils;
using Code.Game.Input;
using Code.Game.World;
using InControl;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// Every MenuBehaviour field set in Create points at an object made in this same call, so the
    /// splash, titles, confirmation, instructions and fade all hang off one canvas and one
    /// behaviour.
    /// </summary>
    internal static class MenuScene
    {
        public static void Create()
        {
            // The MainCamera tag is what Unity's Camera.main looks for, so code that finds the
            // camera by tag reaches this one.
            var camera = Build.Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.orthographic = true;
            camera.gameObject.AddComponent<CameraSetAngle>();
            // The diorama is made with no parent, so it sits at the scene root beside the camera
            // rather than under the UI canvas.
            Diorama();

            // UI navigation is fed by InControl's input module instead of Unity's standard one,
            // with the game's adapter on the same object.
            var events = Build.Add<EventSystem>("EventSystem");
            events.gameObject.AddComponent<InControlInputModule>();
            events.gameObject.AddComponent<InputModuleActionAdapter>();

            var menu = Build.Add<MenuBehaviour>("Menu");
            var canvas = Build.Canvas("Canvas").transform;

            // Both splash logos and their texts go under one container, which MenuBehaviour holds
            // as SplashScreens.
            menu.SplashScreens = Build.Ui("SplashScreens", canvas);
            menu.CalsaTorSplash = Build.Image("CalsaTorSplash", menu.SplashScreens.transform, "splash_logo");
            // Localised returns the Text it was given, so it can wrap the builder call inline and
            // its result still lands in the field.
            menu.CalsaTorSplashText = Localised(Build.Text("CalsaTorSplashText", menu.SplashScreens.transform), "Splash");
            menu.TalvirioSplash = Build.Image("TalvirioSplash", menu.SplashScreens.transform, "splash_logo_2");
            menu.TalvirioSplashText = Localised(Build.Text("TalvirioSplashText", menu.SplashScreens.transform), "Splash2");

            var titles = Build.Image("Titles", canvas, "title_background");
            menu.Titles = titles.gameObject;
            var logo = Build.Image("Logo", titles.transform, "title_logo");
            // The glitch material goes on the logo, and the TitleGlitchBehaviour below is pointed
            // at this same Image.
            logo.material = Engine.Art<Material>("TitleGlitch");
            var glitch = logo.gameObject.AddComponent<TitleGlitchBehaviour>();
            (glitch.Image, glitch.DisplaceInterval, glitch.BlockInterval, glitch.ScanInterval) = (logo, 1, 2, 1.5f);
            (glitch.DisplaceXThreshold, glitch.DisplaceYThreshold, glitch.BlockThresholdMin, glitch.BlockThreshold) = (0.3f, 0.1f, 4, 32);
            (glitch.ScanXThreshold, glitch.ScanYThreshold) = (0.5f, 0.3f);
            // The label is left empty here; the next line attaches a localised id to the button's
            // child Text. The handler is passed by nameof, so renaming the method breaks the build
            // rather than the binding.
            menu.NewGameSelectable = Build.Button("NewGame", titles.transform, "", menu, nameof(MenuBehaviour.ShowNewGameConfirm));
            Localised(menu.NewGameSelectable.GetComponentInChildren<Text>(), "NewGame");
            menu.ContinueSelectable = Build.Button("Continue", titles.transform, "", menu, nameof(MenuBehaviour.ContinueGame));
            Localised(menu.ContinueSelectable.GetComponentInChildren<Text>(), "Continue");
            // Version is the only menu text given no LocalisedStringBehaviour.
            menu.Version = Build.Text("Version", titles.transform);

            // The confirmation is a child of Titles, not of the canvas, so it sits inside the
            // title image's hierarchy.
            menu.NewGameConfirm = Build.Ui("NewGameConfirm", titles.transform);
            Localised(Build.Text("Question", menu.NewGameConfirm.transform), "NewGameConfirm");
            menu.NewGameConfirmYesSelectable = Build.Button("Yes", menu.NewGameConfirm.transform, "", menu, nameof(MenuBehaviour.StartNewGame));
            Localised(menu.NewGameConfirmYesSelectable.GetComponentInChildren<Text>(), "Yes");
            menu.NewGameConfirmNoSelectable = Build.Button("No", menu.NewGameConfirm.transform, "", menu, nameof(MenuBehaviour.CancelNewGameConfirm));
            Localised(menu.NewGameConfirmNoSelectable.GetComponentInChildren<Text>(), "No");

            menu.Instructions = Build.Ui("Instructions", canvas);
            // One image for each direction, named after the enum value plus "Key" (Up gives
            // "UpKey"), with its ReplaceInputSprite told which key it stands for.
            foreach (var key in new[] { InputKeyType.Up, InputKeyType.Down, InputKeyType.Left, InputKeyType.Right })
            {
                Build.Image(key + "Key", menu.Instructions.transform).gameObject.AddComponent<ReplaceInputSprite>().InputKeyType = key;
            }
            // The bracketed names become TextPic icon entries; the localised text is then set on
            // that same TextPic.
            Localised(IconText("InstructionsText", menu.Instructions.transform, "[confirm]", "[cancel]", "[stealth]", "[inventory]"), "Instructions");
            menu.InstructionsButtons = Build.Ui("InstructionsButtons", menu.Instructions.transform);
            Localised(IconText("InstructionsButtonsText", menu.InstructionsButtons.transform, "[confirm]", "[cancel]"), "InstructionsButtons");
            // The loading icon lives under Instructions, not directly on the canvas.
            menu.LoadingIcon = Build.Image("LoadingIcon", menu.Instructions.transform, "loading_icon").gameObject;

            // The fade is made last, so at this point it is the canvas's last child, and Unity UI
            // draws later siblings above earlier ones.
            menu.CameraFade = Build.Add<CameraFade>("CameraFade", canvas);
            menu.CameraFade.OverlayImage = Build.Image("Overlay", menu.CameraFade.transform, null, Color.black);
            // The starting colour matches the overlay's black.
            menu.CameraFade.CurrentColor = Color.black;
        }

        /// <summary>The docks' tiles, scenery and a figure, which EmbiggenWorld stretches for the camera's tilt.</summary>
        private static void Diorama()
        {
            // EmbiggenWorld is given the tilemap, the scenery root and the figure through the
            // tuple assignment at the end.
            var diorama = Build.Add<EmbiggenWorld>("Diorama");
            var tiles = Build.Add<SpriteRenderer>("Tilemap", diorama.transform);
            tiles.sprite = Build.Sprite("tiles_docks");
            var figure = Build.Add<SpriteRenderer>("Figure", diorama.transform);
            figure.sprite = Build.Sprite("player");
            // Only the figure is moved, to (0, 0, 30); the tilemap keeps the position it was
            // created with.
            figure.transform.position = new Vector3(0, 0, 30);
            (diorama.Tilemap, diorama.Scenery, diorama.Player) = (tiles.transform, Build.Go("Scenery", diorama.transform).transform, figure.transform);
        }

        /// <summary>A TextPic with inline icons for the key names, swapped for the current device's icons.</summary>
        private static Text IconText(string name, Transform parent, params string[] icons)
        {
            // A TextPic is returned as Text, which compiles only because TextPic derives from
            // Text, so Localised can take it.
            var text = Build.Ui(name, parent).AddComponent<TextPic>();
            // Each entry gets only its name; no sprite is set here.
            foreach (var icon in icons) text.inspectorIconList.Add(new TextPic.IconName { name = icon });
            // ReplaceTextPicSprites is handed the TextPic it works on directly rather than looking
            // it up.
            text.gameObject.AddComponent<ReplaceTextPicSprites>().TextPic = text;
            return text;
        }

        private static Text Localised(Text text, string id)
        {
            // The behaviour gets both the Text and the string id.
            var l = text.gameObject.AddComponent<LocalisedStringBehaviour>();
            l.Text = text;
            l.LocalisedString = id;
            return text;
        }
    }
}
