/*
 * The world HUD singleton. Awake puts every widget into its hidden or default state, caches the
 * main camera and subscribes to world, cutscene and GUI events. An outside owner must call
 * UpdateGUI every frame to pin the player markers to the player's screen position, and UpdateInput
 * to forward input to both dialogs. Cutscene events show and hide the dialogs and slide the black
 * bars. DOTween drives the text popup, the location title and the bars, and the popup and title
 * tweens are stored so a newer one can kill an older one.
 */
using Code.Events;
using Code.Events.EventTypes.Cutscene;
using Code.Events.EventTypes.Gui;
using Code.Events.EventTypes.World;
using Code.Utils;
using Code.Game.Cutscene;
using Code.Game.Cutscene.CutsceneActions.Item;
using Code.Game.Gui.Widgets;
using Code.Game.Gui.Widgets.Objectives;
using Code.Game.Gui.Widgets.World;
using Code.Game.Input;
using Assets.Code.Events.EventTypes.Cutscene;
using Code.Game.Gui.Widgets.GameMenu;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Gui
{
	public class WorldGuiManager : SingletonMonoBehaviour<WorldGuiManager>
	{
		public Vector2 ThinkIconOffset = Vector2.zero;
		public int     PlayerUiOffset  = 32;

		public Canvas                          Canvas;
		public Dialog                          dialog;
		public GameObject                      DangerIcon;
		public GameObject                      LoadingIcon;
		public Dialog                          mainDialog;
		public Text                            PopupText;
		public Text                            LocationText;
		public ReceiveSoftwareDialog           ReceiveSoftwareDialog;
		public ReceiveHardwareDialog           ReceiveHardwareDialog;
		public RectTransform                   PlayerPanel;
		public RectTransform                   PlayerUI;
		public RectTransform                   ThinkIcon;
		public GameObject                      PlayerExclamation;
		public GameObject                      PlayerExit;
		public GameObject                      PlayerStealth;
		public GameObject                      PlayerShop;
		public WorldInputHelper                WorldInputHelper;
		public ObjectiveStatus                 ObjectiveStatus;
		public GameObject                      GameOverPanel;
		public Selectable                      GameOverContinue;
		public GameObject                      ExitMenu;
		public Selectable                      ExitMenuYesSelectable;
		public Selectable                      ExitMenuNoSelectable;
		public GameObject                      CutsceneBars;
		public RectTransform                   CutsceneBarTop;
		public RectTransform                   CutsceneBarBottom;
		public GameObject                      PortalUI;
		public GuiTutorial                     EncounterTutorial;
		/// <summary>
		/// Guards the bar tweens so that repeated show or hide calls do not start the slide again.
		/// </summary>
		private bool                           areCutsceneBlackBarsShowing;
		private UnityEngine.Camera                          cameraMain;
		private Sequence                       locationTitleSequence;
		private Tween                          popupTween;

		protected override void Awake()
		{
			base.Awake();

			dialog.HideDialog();
			HideDangerIcon();
			HideLoadingIcon();
			mainDialog.HideDialog();
			ReceiveSoftwareDialog.HideDialog();
			ReceiveHardwareDialog.HideDialog();
			EncounterTutorial.Hide();

			PlayerPanel.gameObject.SetActive( true );
			PopupText.gameObject.SetActive( false );
			LocationText.gameObject.SetActive( false );
			GameOverPanel.SetActive( false );
			ExitMenu.SetActive( false );
			ObjectiveStatus.gameObject.SetActive( true );
			CutsceneBars.SetActive( true );
			HideExclamation();
			HideExitSign();
			HideStealthSign();
			HideShopSign();
			HideThinkIcon();
			WorldInputHelper.Hide();

			// The camera is cached here and refreshed on WorldReadyEvent, so UpdateGUI projects
			// through the camera of the current world.
			cameraMain = UnityEngine.Camera.main;

			AddListener<WorldReadyEvent>( OnWorldReady );
			AddListener<WorldLoadNewMapEvent>( OnWorldLoadNewMap );
			AddListener<CutsceneShowDialogEvent>( OnShowDialog );
			AddListener<ShowDangerIconEvent>( OnShowDangerIcon );
			AddListener<TextPopupEvent>( OnTextPopup );
			AddListener<ShowLocationTitleEvent>( OnShowLocationTitle );
			AddListener<CutsceneShowReceiveSoftwareDialog>( OnShowReceiveSoftwareDialog );
			AddListener<CutsceneShowReceiveHardwareDialog>( OnShowReceiveHardwareDialog );
			AddListener<CutscenePlayEvent>( OnPlayCutscene );
			AddListener<CutscenePlayAndBattleEvent>( OnPlayCutsceneAndBattle );
			AddListener<CutsceneEndEvent>( OnEndCutscene );
		}
		
		private void OnWorldReady( WorldReadyEvent worldReadyEvent )
		{
			cameraMain = UnityEngine.Camera.main;
		}

		public void OnWorldLoadNewMap( WorldLoadNewMapEvent worldLoadNewMapEvent )
		{
			// remove any UI specific to the map, could also move this to a map component...

			// portal ui since its always destroyed when loading new maps
			foreach( var r in PortalUI.GetComponentsInChildren<Image>( true ) )
			{
				Object.DestroyImmediate( r.gameObject );
			}
		}

		public void UpdateGUI( Transform playerTransform )
		{
			// Example: with the player at screen point (400, 300) and PlayerUiOffset 32, PlayerUI
			// is anchored at (400, 332), and ThinkIcon sits at (400, 300) plus ThinkIconOffset.
			var v = RectTransformUtility.WorldToScreenPoint( cameraMain, playerTransform.position );

			// these are set in editor with position seemingly at left corner to avoid having to do this every frame
			PlayerUI.anchoredPosition = new Vector2( v.x, v.y + PlayerUiOffset );
			ThinkIcon.anchoredPosition = new Vector2( v.x + ThinkIconOffset.x, v.y + ThinkIconOffset.y );

			WorldInputHelper.OnUpdate();
		}

		public void UpdateInput()
		{
			// Both dialogs are updated every call; each one ignores input unless its own state is
			// waiting for the ticker or for confirm.
			dialog.UpdateInput();
			mainDialog.UpdateInput();
		}
		
		public void OnShowDialog( CutsceneShowDialogEvent showDialogEvent )
		{
			// Main-dialog events go to mainDialog, which skips the show and hide animations; all
			// other dialog events go to the animated dialog.
			if( showDialogEvent.IsMainDialog )
			{
				mainDialog.ShowDialog( showDialogEvent.TitleText, showDialogEvent.BodyText, showDialogEvent.CutsceneAction );
			}
			else
			{
				dialog.ShowDialog( showDialogEvent.TitleText, showDialogEvent.BodyText, showDialogEvent.CutsceneAction );
			}
		}

		public void OnShowReceiveSoftwareDialog( CutsceneShowReceiveSoftwareDialog showReceiveSoftwareDialog )
		{
			ReceiveSoftwareDialog.ShowDialog( showReceiveSoftwareDialog.ItemGiveSoftwareAction );
		}

		public void OnShowReceiveHardwareDialog( CutsceneShowReceiveHardwareDialog showReceiveHardwareDialog )
		{
			ReceiveHardwareDialog.ShowDialog( showReceiveHardwareDialog.ItemGiveHardwareAction );
		}

		public void HideAllPlayerUI()
		{
			PlayerUI.gameObject.SetActive( false );
			// Unlike HidePlayerUI, this also turns off the danger and loading icons.
			DangerIcon.SetActive( false );
			LoadingIcon.SetActive( false );
		}
		
		public void HidePlayerUI()
		{
			PlayerUI.gameObject.SetActive( false );
		}

		public void ShowPlayerUI()
		{
			PlayerUI.gameObject.SetActive( true );
		}
		
		public void ShowPortalUI()
		{
			PortalUI.gameObject.SetActive( true );
		}
		
		public void HidePortalUI()
		{
			PortalUI.gameObject.SetActive( false );
		}

		public void HideDangerIcon()
		{
			DangerIcon.SetActive( false );
		}

		public void ShowDangerIcon()
		{
			DangerIcon.SetActive( true );
		}
		
		public void HideLoadingIcon()
		{
			LoadingIcon.SetActive( false );
		}

		public void ShowLoadingIcon()
		{
			LoadingIcon.SetActive( true );
		}
		
		public void HideExitMenu()
		{
			ExitMenu.SetActive( false );
		}

		public void ShowExitMenu()
		{
			SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx( GuiSFX.MenuOpen, GuiSFXPriority.Low );
			
			ExitMenu.SetActive( true );
			
			// touch GUI
			ExitMenuYesSelectable.Select();
			
			// ensure selectable triggers highlight since the cursor is hovering
			ExitMenuYesSelectable.animator.SetTrigger( "Highlighted" );

			// The selectable is also handed to WaitOneFrameToSelect, which runs as a coroutine.
			StartCoroutine( WaitOneFrameToSelect( ExitMenuYesSelectable ) );
		}

		public void OnShowDangerIcon( ShowDangerIconEvent showDangerIconEvent )
		{
			if( showDangerIconEvent.ShowDangerIcon )
			{
				ShowDangerIcon();
			}
			else
			{
				HideDangerIcon();
			}
		}

		public void HideSoftwareInstall()
		{
		}

		public void OnTextPopup( TextPopupEvent textPopupEvent )
		{
			popupTween.Kill(); // an earlier popup's fade would hide this one when it ends
			PopupText.gameObject.SetActive( true );
			PopupText.text = textPopupEvent.Text;
			// The alpha is reset to 1 because the previous popup faded the same Text to 0. The new
			// popup is then fully visible and fades out over 2 seconds before it is deactivated.
			PopupText.color = new Color( PopupText.color.r, PopupText.color.g, PopupText.color.b, 1f );
			popupTween = PopupText.DOFade( 0f, 2f ).OnComplete( () =>
			{
				PopupText.gameObject.SetActive( false );
			} );
		}

		public void OnShowLocationTitle( ShowLocationTitleEvent showLocationTitleEvent )
		{
			locationTitleSequence.Kill(); // a title still showing from the last map would hide this one when it ends
			LocationText.gameObject.SetActive( true );
			LocationText.text  = showLocationTitleEvent.LocationName;
			// The title starts fully transparent. Example: with TimeToShowLocation at 2, the
			// sequence waits 0.5 s, fades in over 0.5 s, holds for 2 s, fades out over 0.7 s and
			// is then deactivated, 3.7 s in all.
			LocationText.color = LocationText.color = new Color( LocationText.color.r, LocationText.color.g, LocationText.color.b, 0f );

			float timeToFadeIn  = 0.5f;
			float timeToCenter  = 0.7f;
			float timeToFadeOut = SingletonMonoBehaviour<GameController>.Instance.GlobalValues.TimeToShowLocation;

			var seq = locationTitleSequence = DOTween.Sequence();
			seq
				.AppendInterval( 0.5f )
				.Append( LocationText.DOFade( 1f, timeToFadeIn ) )
				.AppendInterval( timeToFadeOut )
				.Append( LocationText.DOFade( 0f, timeToCenter ).OnComplete(() => 
					{
						LocationText.gameObject.SetActive( false );
					} ) );
		}

		public void OnPlayCutscene( CutscenePlayEvent cutscenePlayEvent )
		{
			// Bars slide in only for cutscenes that ask for them, but every CutsceneEndEvent calls
			// HideCutsceneBars, which does nothing if they are not showing.
			if( cutscenePlayEvent.CutsceneData.UseBlackBars )
			{
				ShowCutsceneBars();
			}
		}
		
		public void OnPlayCutsceneAndBattle( CutscenePlayAndBattleEvent cutscenePlayAndBattleEvent )
		{
			if( cutscenePlayAndBattleEvent.CutsceneAndBattleBehaviour.CutsceneData.UseBlackBars )
			{
				ShowCutsceneBars();
			}
		}
		
		public void OnEndCutscene( CutsceneEndEvent cutsceneEndEvent )
		{
			HideCutsceneBars();
		}

		public void ShowExclamation()
		{
			// The exclamation and exit signs also switch the input helper's action text; the
			// stealth and shop signs do not.
			PlayerExclamation.SetActive( true );
			WorldInputHelper.OnShowHideActionText( true );
		}

		public void HideExclamation()
		{
			PlayerExclamation.SetActive( false );
			WorldInputHelper.OnShowHideActionText( false );
		}

		public void ShowExitSign()
		{
			PlayerExit.SetActive( true );
			WorldInputHelper.OnShowHideActionText( true );
		}

		public void HideExitSign()
		{
			PlayerExit.SetActive( false );
			WorldInputHelper.OnShowHideActionText( false );
		}

		public void ShowStealthSign()
		{
			PlayerStealth.SetActive( true );
		}

		public void HideStealthSign()
		{
			PlayerStealth.SetActive( false );
		}
		
		public void ShowShopSign()
		{
			PlayerShop.SetActive( true );
		}

		public void HideShopSign()
		{
			PlayerShop.SetActive( false );
		}

		public void ShowThinkIcon()
		{
			ThinkIcon.gameObject.SetActive( true );
		}

		public void HideThinkIcon()
		{
			ThinkIcon.gameObject.SetActive( false );
		}

		public void ShowGameOver()
		{
			GameOverPanel.SetActive( true );
			// Selecting Continue gives keyboard and gamepad navigation a starting point on the
			// game over panel.
			GameOverContinue.Select();
		}

		public void HideGameOver()
		{
			GameOverPanel.SetActive( false );
		}

		public void ShowCutsceneBars()
		{
			if( !areCutsceneBlackBarsShowing )
			{
				areCutsceneBlackBarsShowing = true;

				var s      = DOTween.Sequence();
				float top    = CutsceneBarTop.sizeDelta.y;
				float bottom = CutsceneBarBottom.sizeDelta.y;
				// Each bar moves by its own height. For example, a 60-pixel-tall top bar moves to
				// (0, -60) and the bottom bar to (0, 60). Insert at time 0 makes both slides run
				// together over 0.5 s, with OutQuart easing and pixel snapping.
				s.Append( CutsceneBarTop.DOAnchorPos( new Vector2( 0, -top ), 0.5f, true ).SetEase(Ease.OutQuart) );
				s.Insert( 0, CutsceneBarBottom.DOAnchorPos( new Vector2( 0, bottom ), 0.5f, true ).SetEase(Ease.OutQuart) );
				s.Play();
			}
		}

		public void HideCutsceneBars()
		{
			if( areCutsceneBlackBarsShowing )
			{
				areCutsceneBlackBarsShowing = false;

				var s = DOTween.Sequence();
				// Both bars return to (0, 0), their positions before ShowCutsceneBars moved them,
				// using the same parallel 0.5 s timing.
				s.Append( CutsceneBarTop.DOAnchorPos( new Vector2( 0, 0 ), 0.5f, true ).SetEase(Ease.OutQuart) );
				s.Insert( 0, CutsceneBarBottom.DOAnchorPos( new Vector2( 0, 0 ), 0.5f, true ).SetEase(Ease.OutQuart) );
				s.Play();
			}
		}
		
		public void ShowEncounterTutorial()
		{
			EncounterTutorial.Show();
			// Setting the world state along with showing the tutorial lets WorldController handle
			// the encounter tutorial state.
			SingletonMonoBehaviour<WorldController>.Instance.WorldState = WorldState.EncounterTutorial;
		}
	}
}
