/*
 * A cutscene dialog box run as a small state machine: showing, show animation, ticker typing,
 * waiting for confirm, hide animation, then not showing. ShowDialog stores the world or battle
 * cutscene action and starts the Wait coroutine, which runs WaitForTicker and then WaitForConfirm.
 * UpdateInput must be called every frame by the owner to turn presses into a ticker skip or a
 * confirm. On confirm the stored action is marked Complete and cleared, and the box hides.
 * IsMainDialog skips the Show/Hide animations and the portrait, and IsBattleDialog chooses which
 * of the two stored actions is read.
 */
using Code.Utils;
using Code.Game.Cutscene;
using Code.Game.Cutscene.CutsceneActions.Dialog;
using Code.Game.Battle.Cutscene.CutsceneActions;
using Code.Game.Gui.Behaviours;
using Code.Game.Entities;
using Code.Game.Input;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;
using System.Collections;
using InControl;

namespace Code.Game.Gui.Widgets
{
	public class Dialog : JMMonoBehaviour
	{
		public EventSystem EventSystem;

		public TextTicker TextTicker;

		public          Text     DialogTitleText;
		public          TextPic DialogBodyText;
		/// <summary>
		/// Holds the body text between ShowDialog and Wait, so the ticker only starts typing after
		/// the show animation has finished.
		/// </summary>
		private string tempBodyText = string.Empty;
		
		public bool IsMainDialog;
		public bool IsBattleDialog;

		public Selectable OkSelectable;
		public BasicActor OkActor;
		public GameObject SkipContainer;

		public RectTransform DialogAndPortraitContainer;
		public GameObject PortraitContainer;
		public GameObject PortraitSprite;
		public BasicAnimation PortraitAnimator;
		public GameObject PortraitStatic;
		
		private DialogState dialogState;
		/// <summary>
		/// Only one of these two actions is set per showing, and IsBattleDialog must match the one
		/// that was set, because ShowDialog and Wait read through IsBattleDialog.
		/// </summary>
		private Code.Game.Cutscene.CutsceneActions.Dialog.Dialog cutsceneAction;
		private Game.Battle.Cutscene.CutsceneActions.Dialog battleCutsceneAction;
		private Sprite portraitSprite;

		private float timeoutMax = 0.2f; // prevent player holding down mouse or button to instantly confirm
		private float timeout = 0.2f;

		public void UpdateInput()
		{
			// The timeout gates only the ticker skip. At 60 fps it drops about 0.0167 per call, so
			// after a reset to 0.2 it takes about 12 frames before another skip is accepted.
			// Confirming is not gated by it.
			if( dialogState == DialogState.WaitingForTicker && timeout < 0 && SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed )
			{
				timeout = timeoutMax;

				SetFullText();
                
				SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx( GuiSFX.Select, GuiSFXPriority.Low );
			}
			else if( dialogState == DialogState.WaitingForConfirm && SingletonMonoBehaviour<InputController>.Instance.PlayerActions.Action.WasPressed )
			{
				dialogState = DialogState.Confirmed;
                
				SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx( GuiSFX.Confirm, GuiSFXPriority.Low );
			}

			timeout -= Time.deltaTime;
		}
		
		public void ShowDialog( string title, string body, BaseCutsceneAction inCutsceneAction )
		{
			if( dialogState == DialogState.NotShowing )
			{
				// The cast throws InvalidCastException if the action is a different
				// BaseCutsceneAction subtype.
				this.cutsceneAction = (Code.Game.Cutscene.CutsceneActions.Dialog.Dialog) inCutsceneAction;
				ShowDialog( title, body );
			}
		}
		
		public void ShowDialog( string title, string body, BaseBattleCutsceneAction inCutsceneAction )
		{
			if( dialogState == DialogState.NotShowing )
			{
				this.battleCutsceneAction = (Game.Battle.Cutscene.CutsceneActions.Dialog) inCutsceneAction;
				ShowDialog( title, body );
			}
		}

		/// <summary>
		/// Shows the dialog if it is not already showing.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="body"></param>
		public void ShowDialog( string title, string body )
		{
			// A call made while the box is in any other state is ignored, so the box cannot be
			// re-entered while it is showing.
			if( dialogState == DialogState.NotShowing )
			{
				gameObject.SetActive( true );

				if( battleCutsceneAction != null )
				{
					SingletonMonoBehaviour<BattleController>.Instance.BattleGuiManager.HideNonDialogUI();
				}
				
				OkActor.SetAnimation( "Normal" );

				dialogState = DialogState.ShowAnimation;

				// reset
				ResetDialogText();
				
				if (PortraitStatic != null )
				{
					PortraitStatic.SetActive( false );
				}

				// The portrait container stays hidden here even when a portrait is wanted; Wait
				// reveals it after the show animation, and only the static overlay is shown at
				// once.
				if ( ( IsBattleDialog ? battleCutsceneAction.ShowDialogPortrait : cutsceneAction.ShowDialogPortrait ) && PortraitContainer != null )
				{
					PortraitContainer.SetActive( false );

					if ( ( IsBattleDialog ? battleCutsceneAction.ShowPortraitStatic : cutsceneAction.ShowPortraitStatic ) && PortraitStatic != null )
					{
						PortraitStatic.SetActive( true );
					}
				}
				else
				{
					if( PortraitContainer != null )
					{
						PortraitContainer.SetActive( false );
					}
				}

				if (DialogAndPortraitContainer != null )
				{
					// the whole panel is combined in a horizontal layout group so prefreferred width scales themselves
					LayoutRebuilder.ForceRebuildLayoutImmediate( DialogAndPortraitContainer );					
				}

				if( !IsMainDialog )
				{
					SetAnimation( "Show" );	
				}

				DialogTitleText.text = string.Format("{0}", title);
				tempBodyText = body;
				
				// sprites replace strings only when showing dialog
				replaceInputIconStringsAndUpdateSprites();
				
				// Clearing the selection keeps the OK button unfocused until WaitForTicker selects
				// it once the text has finished.
				EventSystem.SetSelectedGameObject( null, null );

				// skip only allowed for world cutscenes that are skippable
				bool hasSkip = !IsBattleDialog && cutsceneAction.GetCutsceneData().IsSkippable;
				SkipContainer.SetActive(hasSkip);
				
				StartCoroutine( Wait() );
			}
		}

		public void HideDialog()
		{
			dialogState = DialogState.NotShowing;
			gameObject.SetActive( false );
			OkActor.SetAnimation( "Normal" );
			EventSystem.SetSelectedGameObject( null, null );
			ResetDialogText();
			
			// WaitForConfirm clears a world action before calling this, so this branch runs only
			// when the box is hidden another way, such as through waitForHideAnimation.
			if( cutsceneAction != null )
			{
				CutsceneData data = cutsceneAction.GetCutsceneData();
				if( data != null && data.IsSkippable )
				{
					SingletonMonoBehaviour<WorldGuiManager>.Instance.WorldInputHelper.Show( false, false, false, true, false );
				}
			}
		}

		public void HideDialogWithAnimation( bool showInputHelper = true )
		{
			// When the box is not showing there is nothing to animate, so its state and text are
			// just reset at once.
			if( dialogState != DialogState.NotShowing )
			{
				StartCoroutine( waitForHideAnimation( showInputHelper ) );
			}
			else
			{
				HideDialog();
			}
		}

		private IEnumerator waitForHideAnimation( bool showInputHelper = true )
		{
			if( !IsMainDialog )
			{
				SetAnimation( "Hide" );
				dialogState = DialogState.HideAnimation;
                
				yield return StartCoroutine( WaitForAnimation( "Hide" ) );
			}
			
			OkActor.SetAnimation( "Normal" );

			if( cutsceneAction != null )
			{
				cutsceneAction.SetPostDialogAnimation();
			}
			
			HideDialog();

			// HideDialog may have just shown the input helper for a skippable cutscene; this hides
			// it again when the caller asked for no helper.
			if( !showInputHelper )
			{
				SingletonMonoBehaviour<WorldGuiManager>.Instance.WorldInputHelper.Hide();
			}
		}

		public void ResetDialogText()
		{
			DialogTitleText.text = string.Empty;

			if( DialogBodyText != null )
			{
				DialogBodyText.text    = string.Empty;
			}

			tempBodyText = string.Empty;
		}

		public void SetFullText()
		{
			// Moving off WaitingForTicker stops a second press from skipping again. Wait moves the
			// state to WaitingForConfirm once the ticker reports that it has finished.
			dialogState = DialogState.WaitingForTimeout;
			this.TextTicker.SetFullText();
		}

		public IEnumerator Wait()
		{
			if( !IsMainDialog )
			{
				yield return StartCoroutine(waitForShowAnimationAndRebuildLayout("Show"));
					
				// The portrait is enabled only after the show animation, so it does not appear on
				// a panel that is still animating in.
				if ( ( IsBattleDialog ? battleCutsceneAction.ShowDialogPortrait : cutsceneAction.ShowDialogPortrait ) && PortraitSprite != null )
				{
					PortraitContainer.SetActive( true );
					var animationTrigger = IsBattleDialog ? battleCutsceneAction.DialogPortraitAnimationTrigger : cutsceneAction.DialogPortraitAnimationTrigger;
					PortraitAnimator.SetAnimation( animationTrigger );
					PortraitSprite.SetActive( true );
				}
			}

			if( DialogBodyText != null )
			{
                DialogBodyText.gameObject.SetActive(true);
			}
            
			dialogState = DialogState.WaitingForTicker;
			this.TextTicker.UpdateTicker( tempBodyText );
			// Waits one frame after handing the text to the ticker, so the first IsTextFinished
			// check happens on the next frame.
			yield return null;
			
			yield return StartCoroutine( WaitForTicker() );

			dialogState = DialogState.WaitingForConfirm;
			yield return StartCoroutine( WaitForConfirm() );
		}

		public IEnumerator WaitForTicker()
		{
			while( !this.TextTicker.IsTextFinished() )
			{
				yield return null;
			}

			EventSystem.SetSelectedGameObject( OkSelectable.gameObject, new BaseEventData( EventSystem ) );
		}

		public IEnumerator WaitForConfirm()
		{
			// Polls once per frame until UpdateInput or ConfirmDialog sets Confirmed.
			while( dialogState != DialogState.Confirmed )
			{
				yield return null;
			}

			if( !IsMainDialog )
			{
				PortraitSprite.SetActive( false );
				SetAnimation( "Hide" );
				dialogState = DialogState.HideAnimation;
                
				yield return StartCoroutine( WaitForAnimation( "Hide" ) );
			}

			// Marking the action Complete and then clearing it hands control back to the cutscene
			// and leaves the box ready for the next ShowDialog.
			if( IsBattleDialog )
			{
				battleCutsceneAction.Complete = true;
				battleCutsceneAction          = null;
				SingletonMonoBehaviour<BattleController>.Instance.BattleGuiManager.ShowNonDialogUI();
			}
			else
			{
				cutsceneAction.Complete = true;
				cutsceneAction.SetPostDialogAnimation();
				cutsceneAction          = null;
			}

			HideDialog();
		}

		public void ConfirmDialog()
		{
			if( dialogState != DialogState.NotShowing )
			{
				// If the ticker is still typing, a WaitForConfirm is started here as well, so the
				// hide and completion steps run without waiting for the text to finish.
				if( dialogState == DialogState.WaitingForTicker )
				{
					StartCoroutine( WaitForConfirm() );
				}

				dialogState = DialogState.Confirmed;
			}
		}
		
		private void replaceInputIconStringsAndUpdateSprites()
		{
			// Each icon in the body text gets the sprite for its input key from the current
			// device's icon set, matched by icon name; an icon with no match keeps its old sprite.
			InputIconSet iconSet = SingletonMonoBehaviour<InputController>.Instance.GetCurrentIconSet();
			foreach( var icon in DialogBodyText.inspectorIconList )
			{
				Sprite sprite = iconSet.GetSpriteForInputKey( icon.name );
				if( sprite != null )
				{
					icon.sprite = sprite;
				}
			}
		}

		IEnumerator waitOneFrameToEnablePortrait()
		{
			yield return null;
			PortraitSprite.SetActive( true );
		}

		IEnumerator waitForShowAnimationAndRebuildLayout(string animationName)
		{
			int waited = 0;
			// Waits until layer 0 of the animator enters the named state, rebuilding the layout
			// every frame. It gives up once the frame count passes animationTimeoutLimit.
			while(!Animator.GetCurrentAnimatorStateInfo( 0 ).IsName(animationName))
			{
				if(waited > animationTimeoutLimit)
				{
					break;
				}

				LayoutRebuilder.ForceRebuildLayoutImmediate( DialogAndPortraitContainer );
				yield return null;
				waited++;
			}

			// normalized time never seems to reach 1 and when it does its while layout is rebuilding during animation
			// instead wait until this and if its close enough then bail out
			if(waited < animationTimeoutLimit)
			{
				while(Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 0.999999f)
				{
					LayoutRebuilder.ForceRebuildLayoutImmediate( DialogAndPortraitContainer );
					yield return null;
				}
			}
		}
	}
}
