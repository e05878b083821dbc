/*
 * Prepares a loaded scene once at start. It sends play back to scene 0 when the game controller
 * singleton is absent. Otherwise it sets the player's shader brightness, hides the baked preview
 * light, applies rain and footstep brightness, switches rain particles and sound on or off,
 * records and optionally announces the localised location name, and finally raises
 * WorldReadyEvent. The two inspector buttons let the rain brightness, and every SpriteBaker in the
 * active scene, be reapplied by hand.
 */
using Code.Events.EventTypes.World;
using Code.Game.Attributes;
using Code.Game.Behaviours.Sprites;
using Code.Game.ScriptableObjects.Localisation;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using DG.Tweening.Core;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;


namespace Code.Game.Behaviours
{
	public class SceneInitializerBehaviour : JMMonoBehaviour
	{
		public World.PyxelEditImport Tilemap;
		public GameObject Scenery;
		public GameObject Player;
		public float PlayerBrightness = 1.0f;
		public Light BakedDirectionalPreviewLight;
		public Material RainTileMaterial;
		[Range(0f, 5f)]
		[OnValueChanged("SetRainTileBrightness")]
		public float RainTileBrightness = 1f;
		public Material FootstepMaterial;
		public bool IsRaining = false;
		public GameObject CameraContainer;
		[LocalisedString(StringType.Description, "Location")]
		public string LocalisedLocationName = "";
		public bool ShowLocationTitle = false;

		private Material playerMaterial;

		private void Start()
		{
			if (SingletonMonoBehaviour<GameController>.Instance == null)
			{
				Debug.Log("No GameController: Boostrapping.");
				// Loads the first scene in the build list and stops, so nothing below runs without
				// the controller.
				SceneManager.LoadScene(0);
				return;
			}

			if (SingletonMonoBehaviour<WorldController>.Instance == null)
			{
				// Without a world controller the scene is left unprepared and WorldReadyEvent is
				// never raised.
				return;
			}

			if (Player != null)
			{
				var playerSpriteRenderer = Player.GetComponentInChildren<SpriteRenderer>();
				// Reading material gives this renderer its own instance, so the brightness change
				// stays off other sprites; OnDestroy frees that instance.
				playerMaterial = playerSpriteRenderer.material;
				playerMaterial.SetFloat("_Brightness", PlayerBrightness);
			}

			if (BakedDirectionalPreviewLight != null)
			{
				BakedDirectionalPreviewLight.gameObject.SetActive(false);
			}

			SetRainTileBrightness();

			if (CameraContainer != null)
			{
				CameraContainer.transform.localScale = Vector3.one;

				var rainSounds = CameraContainer.GetComponentInChildren<AudioSource>();
				var particles = CameraContainer.GetComponentsInChildren<ParticleSystem>();
				if (IsRaining)
				{
					foreach (var particle in particles)
					{
						particle.gameObject.SetActive(true);
					}

					rainSounds.enabled = true;
				}
				else
				{
					foreach (var particle in particles)
					{
						particle.gameObject.SetActive(false);
					}

					rainSounds.enabled = false;
				}
			}

			if (!string.IsNullOrEmpty(LocalisedLocationName))
			{
				var description = LocalisationManager.Instance.GetStringForTypeAndId(StringType.Description, LocalisedLocationName);
				SessionManager.Instance.CurrentLocation = description;

				if (ShowLocationTitle)
				{
					Raise(new ShowLocationTitleEvent(description));
				}
			}

			Raise(new WorldReadyEvent());
		}

		[Button]
		public void SetRainTileBrightness()
		{
			if (RainTileMaterial != null)
			{
				RainTileMaterial.SetFloat("_Brightness", RainTileBrightness);
			}

			if (FootstepMaterial != null)
			{
				// Footsteps run 1.2 brighter than rain tiles, so a rain brightness of 1 gives
				// footsteps 2.2. Both materials are assets, so every renderer using them changes.
				FootstepMaterial.SetFloat("_Brightness", RainTileBrightness + 1.2f);
			}
		}

		[Button]
		public void ResetAllBakedTextures()
		{
			var scene = SceneManager.GetActiveScene();
			foreach (var gameObject in scene.GetRootGameObjects())
			{
				var allBakers = gameObject.GetComponentsInChildren<SpriteBaker>(true);
				foreach (var spriteBaker in allBakers)
				{
					spriteBaker.ResetTexture();
				}
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			Destroy(playerMaterial);
		}
	}
}
