/*
 * Runs a turn-based battle as a per-frame state machine over battleState. Initialize sets up the
 * player from the session character sheet, spawns enemies and seeds turn timers; a layout and
 * intro coroutine chain then fades in and hands control to Update. In Update, timers tick until a
 * full timer raises TurnTimerFullEvent, which queues that actor; the head of the actor queue
 * either opens the player's menu or lets an enemy choose, and QueueBattleTurn adds the chosen
 * BattleTurn for execution. Each turn runs until its action reports Complete, then deaths,
 * post-turn status effects and win or loss are resolved, with a cutscene check before each main
 * phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Code.Events;
using Code.Events.EventTypes.Battle;
using Code.Events.EventTypes.Gui;
using Code.Events.EventTypes.World;
using Code.Game.Battle;
using Code.Game.Battle.Actions;
using Code.Game.Battle.Behaviours;
using Code.Game.Battle.Cutscene;
using Code.Game.Battle.Actions.Misc;
using Code.Game.Battle.StatusEffects;
using Code.Game.Character;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Character.Equipment.Software;
using Code.Game.Gui;
using Code.Game.ScriptableObjects.Battle;
using Code.Game.Session;
using Code.Utils;
using DG.Tweening;
using InControl;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace Code.Game
{
    public class BattleController : SingletonMonoBehaviour<BattleController>
    {
        public BattleGuiManager BattleGuiManager;
        public BattleEnemyController BattleEnemyController;
        public BattleCutsceneController BattleCutsceneController;

        public GameObject Player;
        public Actor PlayerActor;
        public RectTransform PlayerPosition;

        public AudioClip BattleMusic;
        public AudioClip BossMusic;

        public Animator BattleWorldAnimator;
        public BattleBackdrop BattleBackdrop;
        public Animator WorldCanvasAnimator;

        /// <summary>
        /// Cleared at every TurnEnd, so it only holds a choice for the turn being built or run.
        /// </summary>
        public BaseAction SelectedAction;
        /// <summary>
        /// Drives Update; it changes inside Update and also from outside through QueueBattleTurn,
        /// the selection setters and coroutines such as PostTurnWait.
        /// </summary>
        [SerializeField] private BattleState battleState;

        [SerializeField, Range(0, 512)] public int BattleSpeed = 128;
        /// <summary>
        /// Set in Initialize from the player's Dexterity: Dexterity 40 gives 40 / 2 + 50 = 70.
        /// </summary>
        [HideInInspector] public float NormalSpeed;
        public int TurnsTaken;
        /// <summary>
        /// Seconds PostTurnWait pauses between a resolved turn and the next wait for turns.
        /// </summary>
        public float PauseForSecondsPostTurn = 1f;

        /// <summary>
        /// Turns chosen and waiting to run; only the first is started, and it stays in the list
        /// until endTurn removes it.
        /// </summary>
        private List<BattleTurn> battleTurns = new List<BattleTurn>();
        /// <summary>
        /// Actors whose timers filled, in arrival order; the head decides whose turn TurnQueue sets
        /// up, and an actor leaves when its turn ends or it dies.
        /// </summary>
        private List<Actor> actorTurnQueue = new List<Actor>();
        /// <summary>
        /// Non-null while a turn runs; WaitForTurn and TurnExecute start nothing new until TurnEnd
        /// clears it.
        /// </summary>
        private BattleTurn currentBattleTurn;

        public List<EnemyAttackable> EnemyAttackables = new List<EnemyAttackable>();
        /// <summary>
        /// Every spawned enemy actor, including ones later deactivated; AliveEnemyActors is the
        /// subset still in play, shrunk in TurnEnd and sorted by GetAliveEnemies.
        /// </summary>
        public List<Actor> EnemyActors = new List<Actor>();
        public List<Actor> AliveEnemyActors = new List<Actor>();
        public List<GameObject> BattleEnemyNames;
        public List<BaseSoftware> UsedSoftware = new List<BaseSoftware>();

        /// <summary>
        /// Per-battle copy of the cutscene data, or null when the battle has none, in which case
        /// each cutscene check passes straight through.
        /// </summary>
        private BattleCutsceneData battleCutsceneData;

        private static string statusStart = "INTRUSION DETECTED!";
        private static string statusWin = "";
        private static string statusLose = "";

        private void Start()
        {
            // With no GameController it loads scene 0 and returns, so no listener is registered
            // and no turn timer can queue an actor in that case.
            if (GameController.Instance == null)
            {
                Debug.LogWarning("No GameController: Boostrapping from BattleController");
                SceneManager.LoadScene(0);
                return;
            }

            Raise(new BattleReadyEvent());

            // From here on every full turn timer adds its actor to actorTurnQueue through
            // TurnTimerFull.
            AddListener<TurnTimerFullEvent>(TurnTimerFull);
        }

        /// <summary>
        /// Sets up one battle; everything Update does later relies on the player actor, enemy lists
        /// and timers prepared here before the intro chain starts.
        /// </summary>
        public void Initialize(List<GameObject> enemyNames, BattleBackdropSet battleBackdropSet, BattleCutsceneData theBattleCutsceneData = null)
        {
            BattleEnemyNames = enemyNames;
            BattleBackdrop.InitialiseBackdrop(battleBackdropSet);
            
            if (theBattleCutsceneData != null)
            {
                // Instantiate makes a copy, so whatever playing the frames changes stays out of
                // the passed-in asset.
                battleCutsceneData = Instantiate(theBattleCutsceneData);
            }
            
            PlayerCharacter playerCharacter = SessionManager.Instance.SessionData.PlayerCharacterSheet;
            PlayerActor.CharacterSheet = playerCharacter;
            NormalSpeed = (PlayerActor.CharacterSheet.BaseStats.Dexterity / 2f) + 50;
            PlayerActor.StatusManager.CharacterSheet = playerCharacter;
            PlayerActor.InitializeTimers(BattleSpeed, NormalSpeed);
            PlayerActor.SetIdle();

            // Rebuilds the player's action components from the deck's current preset before the
            // GUI menus read them.
            InitializePlayerSoftware(PlayerActor, playerCharacter.Deck.GetSoftwareForCurrentPreset());
            BattleGuiManager.InitializeMenuAttack(PlayerActor);
            BattleGuiManager.InitializeInstallPanel(PlayerActor);
            BattleGuiManager.InitializeSelectIcon(PlayerActor);
            // EnemyActors is read only after this call, so the timer list below takes whatever
            // enemy actors it holds at this point.
            BattleEnemyController.SpawnEnemies(BattleEnemyNames);

            // The player's timer goes first; SetStartingTimers forces the first timer to the top
            // in tutorial mode.
            List<BattleTimer> allTimers = new List<BattleTimer>
            {
                PlayerActor.TurnTimer
            };
            
            allTimers.AddRange(EnemyActors.Select(actor => actor.TurnTimer));

            List<Actor> allActors = new List<Actor>
            {
                PlayerActor
            };
            
            allActors.AddRange(EnemyActors);

            BattleGuiManager.InitializeStatusEffectIcons(EnemyActors, true);
            InitializePlayerHardware(PlayerActor, playerCharacter);
            // isBattleStart is true, so the highest timer is pushed to the target value and the
            // rest are shifted with it.
            SetStartingTimers(allTimers, true, SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowBattleTutorial);
            BattleGuiManager.ShowStatusText(statusStart);
            StartCoroutine(BattleGuiManager.WaitOneFrameToUpdateTurnOrder(null));
            // These four initial updates pass true as the last argument; the per-frame ones in
            // updateSliders leave it out.
            Raise(new ProgressUpdateEvent(ProgressBarType.Timer, PlayerActor.TurnTimer.GetValueAsPercentage(), PlayerActor.TurnTimer.UnitSize, PlayerActor.TurnTimer.TimerValue, true));
            Raise(new ProgressUpdateEvent(ProgressBarType.Health, PlayerActor.CharacterSheet.HealthMax / 100.0f * PlayerActor.CharacterSheet.Health, PlayerActor.CharacterSheet.HealthMax, PlayerActor.CharacterSheet.Health, true));
            Raise(new ProgressUpdateEvent(ProgressBarType.Magic, PlayerActor.CharacterSheet.MagicMax / 100.0f * PlayerActor.CharacterSheet.Magic, PlayerActor.CharacterSheet.MagicMax, PlayerActor.CharacterSheet.Magic, true));
            Raise(new ProgressUpdateEvent(ProgressBarType.BonusMove, 2.55f * PlayerActor.CharacterSheet.BonusMoveMeter, CharacterSheet.BonusMoveMeterMax, (int)PlayerActor.CharacterSheet.BonusMoveMeter, true));
            PlayerActor.StatusEffectIcons.Show();
            // Layout waits a frame, so positioning happens only after this method has returned.
            StartCoroutine(InitialPlayerAndEnemiesLayout());
        }

        /// <summary>
        /// Waits one frame, places the player and the alive enemies, then starts the intro.
        /// </summary>
        private IEnumerator InitialPlayerAndEnemiesLayout()
        {
            yield return null;

            //Position player sprite correctly.
            InitializePlayerPosition();

            //Position enemies.
            BattleEnemyController.RelayoutEnemyPositions(GetAliveEnemies());

            StartCoroutine(StartIntroSlideIn());
        }

        /// <summary>
        /// Each yield null puts a frame between the animator triggers and the fade. Only when the
        /// 0.8 s fade from black to clear finishes does the world enter the Battle state and
        /// BattleStart run.
        /// </summary>
        private IEnumerator StartIntroSlideIn()
        {
            yield return null;

            BattleWorldAnimator.SetTrigger("StartBattle");
            WorldCanvasAnimator.SetTrigger("StartBattle");
            
            yield return null;
            
            WorldController.Instance.CameraFade.Fade(Color.black, new Color(0, 0, 0, 0), 0.8f, () =>
            {
                WorldController.Instance.WorldState = WorldState.Battle;
                BattleStart();
            }, Ease.InQuad);
        }

        /// <summary>
        /// Places the player's parent transform in two writes: first at the world point of
        /// PlayerPosition's rect centre, then at the actor's world position floored to whole units
        /// and shifted back by any ActorPositionOffset. Example: actor at x 12.7 with offset x 3
        /// gives 12 - 3 = 9.
        /// </summary>
        public void InitializePlayerPosition()
        {
            Player.transform.parent.localPosition = PlayerPosition.TransformPoint(PlayerPosition.rect.center);
            
            var offset = Player.GetComponent<ActorPositionOffset>();
            float xOffset = 0f;
            float yOffset = 0f;
            
            if (offset != null)
            {
                xOffset -= offset.Offset.x;
                yOffset -= offset.Offset.y;
            }
            
            Player.transform.parent.localPosition =
                new Vector3(Mathf.Floor(PlayerActor.transform.position.x)+xOffset, Mathf.Floor(PlayerActor.transform.position.y)+yOffset, 0);
        }

        public void BattleStart()
        {
            BattleGuiManager.SetWaitText();
            SetAnimation("StartBattle");
            StartCoroutine(WaitForIntroAnimation());
        }

        /// <summary>
        /// Once the StartBattle animation is done, battleState leaves the intro either into
        /// Tutorial or into the first cutscene check, which starts the turn loop.
        /// </summary>
        public IEnumerator WaitForIntroAnimation()
        {
            yield return StartCoroutine(WaitForAnimation("StartBattle"));

            if (SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowBattleTutorial)
            {
                Raise(new TextTickerChangeEvent("Tutorial..."));
                battleState = BattleState.Tutorial;
                BattleGuiManager.BattleTutorial.Show();
            }
            else
            {
                battleState = BattleState.WaitForTurnCutsceneCheck;
            }
        }

        /// <summary>
        /// Runs one step of the battle per frame. Each cutscene-check state hands its successor to
        /// playCutscene and parks in Cutscene until the cutscene controller returns that successor,
        /// so each main phase costs at least one extra frame.
        /// </summary>
        public void Update()
        {
            switch (battleState)
            {
                case BattleState.Tutorial:
                    // Each Action press advances one tutorial screen.
                    if (InputController.Instance.PlayerActions.Action.WasPressed)
                    {
                        BattleGuiManager.BattleTutorial.ShowNextScreen();
                    }

                    if (BattleGuiManager.BattleTutorial.IsComplete)
                    {
                        Debug.Log("Finished battle tutorial");
                        BattleGuiManager.BattleTutorial.Hide();
                        // Clearing the session flag means later battles skip the tutorial.
                        SessionManager.Instance.SessionData.PlayerCharacterSheet.ShowBattleTutorial = false;
                        battleState = BattleState.WaitForTurnCutsceneCheck;
                    }

                    break;
                
                case BattleState.WaitForTurnCutsceneCheck:
                    playCutscene(BattleState.WaitForTurn);
                    break;

                //Loop update() until a turn has been queued.
                case BattleState.WaitForTurn:
                    // A queued turn that is not yet running takes priority over opening a new
                    // actor's turn; timers only tick when neither turns nor actors are waiting, so
                    // time stands still while anything is pending.
                    if (battleTurns.Count > 0 && currentBattleTurn == null)
                        battleState = BattleState.TurnExecute;
                    else if (actorTurnQueue.Count > 0)
                        battleState = BattleState.TurnQueueCutsceneCheck;
                    else
                    {
                        // A timer reaching full raises TurnTimerFullEvent, which puts the actor in
                        // actorTurnQueue for a later frame.
                        PlayerActor.UpdateTimers();
                        foreach (Actor enemy in GetAliveEnemies())
                            enemy.UpdateTimers();
                    }

                    break;

                case BattleState.TurnQueueCutsceneCheck:
                    playCutscene(BattleState.TurnQueue);
                    break;
                
                //Queue the player before the enemy, so that the player executes their action first.
                //Otherwise, enemies might mark the player object for destruction before the player can do their action.
                case BattleState.TurnQueue:
                    // Only the head is looked at; it stays queued until its turn ends.
                    if (actorTurnQueue.Count > 0)
                    {
                        if (actorTurnQueue[0].IsPlayer)
                        {
                            // The state then waits for the GUI to queue the player's turn through
                            // QueueBattleTurn.
                            BattleGuiManager.ShowMenu(null);
                            battleState = BattleState.PlayerChooseAction;
                        }
                        else
                        {
                            // After the enemy chooses, TurnExecute either runs a queued turn or,
                            // if none was queued, falls back to waiting.
                            actorTurnQueue[0].GetComponent<EnemyAttackable>().ChooseAction(PlayerActor);
                            battleState = BattleState.TurnExecute;
                        }
                    }

                    break;

                case BattleState.PlayerChooseAction:
                    // Debug builds only: key 5 queues a KillAll turn against every active enemy,
                    // built on a fresh GameObject.
                    if (Debug.isDebugBuild && UnityEngine.Input.GetKeyUp(KeyCode.Alpha5))
                    {
                        var killAllGameObject = new GameObject("KillAll");
                        
                        var killAllAction = killAllGameObject.AddComponent<KillAllAction>();

                        killAllAction.Actor = PlayerActor;
                        QueueBattleTurn(new BattleTurn(PlayerActor, EnemyActors.FindAll(a => a.gameObject.activeSelf), killAllAction, false));
                        BattleGuiManager.HideMenu();
                    }

                    // Installing input is forwarded only while the equip tab is in a state other
                    // than Idle.
                    if (BattleGuiManager.GuiState == GuiState.Installing && BattleGuiManager.EquipTabContent.EquipTabState != EquipTabState.Idle)
                        BattleGuiManager.EquipTabContent.UpdateInput();

                    break;

                case BattleState.PlayerChooseSelf:
                    BattleGuiManager.UpdateSelfSelectionInput();
                    break;
                
                case BattleState.TurnExecute:
                    // The first queued turn starts here; only one runs at a time.
                    if (battleTurns.Count > 0 && currentBattleTurn == null)
                    {
                        startTurn(battleTurns[0]);
                        battleState = BattleState.TurnInProgress;
                    }
                    else
                    {
                        battleState = BattleState.WaitForTurnCutsceneCheck;
                        BattleGuiManager.SetStateWaiting();
                    }

                    break;

                case BattleState.TurnInProgress:
                    // Polled every frame; endTurn runs on the first frame the action reports
                    // Complete.
                    if (currentBattleTurn != null && currentBattleTurn.Action.Complete)
                    {
                        endTurn(currentBattleTurn);
                    }

                    break;

                case BattleState.TurnEndCutsceneCheck:
                    playCutscene(BattleState.TurnEnd);
                    break;
                
                case BattleState.TurnEnd:
                    BattleGuiManager.SetWaitText();
                    SelectedAction = null;

                    int deadEnemyCount = 0;
                    // Snapshot of active enemies taken up front, so the removals below do not
                    // disturb the loop.
                    Actor[] currentEnemies = EnemyActors.FindAll(a => a.gameObject.activeSelf).ToArray();

                    foreach (var enemyActor in currentEnemies)
                    {
                        // IsDieing keeps an enemy that is already dying from being handled again
                        // on a later turn.
                        if (enemyActor.IsDead() && !enemyActor.IsDieing)
                        {
                            actorTurnQueue.Remove(enemyActor);
                            AliveEnemyActors.Remove(enemyActor);
                            deadEnemyCount++;
                            enemyActor.CheckDeath();
                            EnemyAttackable enemyAttackable = enemyActor.GetComponent<EnemyAttackable>();
                            // A dead boss takes every active enemy down with it: each gets Health
                            // -1 and is dropped from both the turn queue and the alive list.
                            if (enemyAttackable != null && enemyAttackable.IsBoss)
                            {
                                //All the other enemies also die, remove them.
                                foreach (var deadEnemy in currentEnemies)
                                {
                                    deadEnemy.CharacterSheet.Health = -1;
                                    actorTurnQueue.Remove(deadEnemy);
                                    AliveEnemyActors.Remove(deadEnemy);
                                    deadEnemyCount++;
                                    deadEnemy.CheckDeath();
                                }
                            }
                        }
                    }

                    var targetableActors = new List<Actor>();
                    // Only targets still alive after the death pass are handed to post-turn status
                    // effects.
                    targetableActors.AddRange(currentBattleTurn.Targets.Where(t => !t.IsDead()));

                    // Post-turn status effects run for the player and for each surviving enemy,
                    // whoever took the turn.
                    foreach (var playerStatusEffect in PlayerActor.StatusManager.StatusEffects)
                    {
                        playerStatusEffect.PostTurnAction(currentBattleTurn.Actor, targetableActors);
                    }

                    foreach (var enemyActor in GetAliveEnemies())
                    {
                        foreach (var statusEffect in enemyActor.GetComponents<BaseStatusEffect>())
                        {
                            statusEffect.PostTurnAction(currentBattleTurn.Actor, targetableActors);
                        }
                    }

                    currentBattleTurn.Actor.TurnsTaken++;
                    TurnsTaken++;

                    // Clearing the current turn here lets WaitForTurn and TurnExecute start
                    // another.
                    currentBattleTurn = null;
                    battleState = BattleState.PostTurnCutsceneCheck;
                    break;

                case BattleState.PostTurnCutsceneCheck:
                    playCutscene(BattleState.PostTurn);
                    break;
                
                case BattleState.PostTurn:
                    // Win is tested before loss, so a turn that kills both the last enemy and the
                    // player counts as a win.
                    if (GetAliveEnemies().Count <= 0)
                    {
                        battleState = BattleState.WinState;
                    }
                    else if (PlayerActor.CharacterSheet.Health <= 0)
                    {
                        battleState = BattleState.LoseState;
                    }
                    else
                    {
                        StartCoroutine(BattleGuiManager.WaitOneFrameToUpdateTurnOrder(null));
                        // PostTurnWait has no case of its own, so Update only refreshes the
                        // sliders until the coroutine moves on to WaitForTurnCutsceneCheck.
                        StartCoroutine(PostTurnWait());
                        battleState = BattleState.PostTurnWait;
                        BattleGuiManager.SetStateWaiting();
                    }

                    break;

                case BattleState.WinState:
                    // Moving to PostBattle at once makes this case run a single time; the result
                    // event is raised 3.5 s later.
                    battleState = BattleState.PostBattle;
                    PlayerActor.SetAnimation("Victory");
                    BattleGuiManager.ShowStatusText(statusWin);
                    StartCoroutine(EndOfBattleWinWait());

                    break;

                case BattleState.LoseState:
                    battleState = BattleState.PostBattle;
                    PlayerActor.SetAnimation("Death");
                    
                    if (PlayerActor.DeathSfx != null)
                    {
                        AudioController.Instance.PlaySfx(PlayerActor.DeathSfx);
                    }
                    
                    BattleGuiManager.ShowStatusText(statusLose);
                    StartCoroutine(EndOfBattleLoseWait());

                    break;

                case BattleState.ExitMenu:
                    // Action ends the demo through the world controller; Cancel closes the menu
                    // and returns to choosing an action.
                    if (InputController.Instance != null && InputController.Instance.PlayerActions.Action.WasPressed)
                    {
                        WorldController.Instance.EndDemo();
                    }
                    else if (InputController.Instance != null && InputController.Instance.PlayerActions.Cancel.WasPressed)
                    {
                        BattleGuiManager.HideExitMenu();
                        battleState = BattleState.PlayerChooseAction;
                    }

                    break;
                
                case BattleState.Cutscene:
                    // While a cutscene plays, GUI input is still forwarded; when it stops, the
                    // state the check asked for resumes.
                    if (!BattleCutsceneController.IsPlaying)
                    {
                        battleState = BattleCutsceneController.GetNextBattleState();
                    }
                    else
                    {
                        BattleGuiManager.UpdateInput();
                    }

                    break;
                
                // Startup and Intro do nothing here; the intro coroutines move the state on.
                case BattleState.Startup:
                    break;

                case BattleState.Intro:
                    break;
            }

            // Player bars are refreshed every frame except while a turn runs and after the battle
            // ends.
            if (battleState != BattleState.TurnInProgress && battleState != BattleState.PostBattle)
                updateSliders();

            if (Debug.isDebugBuild && UnityEngine.Input.GetKeyUp(KeyCode.Alpha7))
            {
                // Debug builds only: key 7 sets the player's timer to its unit size.
                PlayerActor.TurnTimer.TimerValue = PlayerActor.TurnTimer.UnitSize;
            }
        }

        /// <summary>
        /// Replaces the player's actions: every BaseAction whose software is not hidden is removed
        /// and destroyed, hidden ones are kept, then ActionFactory adds one action per software in
        /// the list. GetComponents returns an array, so destroying inside the loop does not change
        /// what it iterates, and DestroyImmediate removes the component at once rather than at
        /// frame end.
        /// </summary>
        public void InitializePlayerSoftware(Actor player, List<BaseSoftware> softwareArray)
        {
            var softwareActions = player.GetComponents<BaseAction>();

            for (var i = 0; i < softwareActions.Length; i++)
            {
                if (!softwareActions[i].Software.IsHidden)
                {
                    player.Actions.Remove(softwareActions[i]);
                    DestroyImmediate(softwareActions[i]);
                }
            }

            for (var i = 0; i < softwareArray.Count; i++)
            {
                ActionFactory.CreateAction(player, softwareArray[i]);
            }
        }

        /// <summary>
        /// Adds to the player every status effect type of the hardware in each available expansion
        /// slot; slots without hardware are skipped.
        /// </summary>
        public void InitializePlayerHardware(Actor player, PlayerCharacter playerCharacterSheet)
        {
            var availableExpansionSlots = playerCharacterSheet.Deck.GetAvailableExpansionSlots();

            foreach (ExpansionSlot availableExpansionSlot in availableExpansionSlots)
            {
                if (availableExpansionSlot.BaseHardware != null)
                {
                    foreach (StatusEffectType statusEffectType in availableExpansionSlot.BaseHardware.StatusEffectTypes)
                    {
                        StatusEffectFactory.AddStatusEffectToActor(player, statusEffectType);
                    }
                }
            }
        }

        /// <summary>
        /// Listener for TurnTimerFullEvent, registered in Start.
        /// </summary>
        public void TurnTimerFull(TurnTimerFullEvent turnTimerFullEvent)
        {
            QueueBattleActor(turnTimerFullEvent.Actor);
        }

        /// <summary>
        /// Seeds turn timers with random values from 0 to 32766, since the int overload of
        /// Random.Range excludes its max. Outside battle start that is all. At battle start the
        /// highest timer is set to 57343 and every other timer moves by the same amount, keeping
        /// the random gaps. Example: 20000 and 30000 give adjustBy 27343, so 30000 becomes 57343
        /// and 20000 becomes 47343.
        /// </summary>
        public void SetStartingTimers(List<BattleTimer> turnTimers, bool isBattleStart, bool isTutorial = false)
        {
            int startingMaxRange = 32767; //(ushort.MaxValue / 2) - 1

            foreach (BattleTimer turnTimer in turnTimers)
            {
                turnTimer.TimerValue = Random.Range(0, startingMaxRange);
            }
            
            if (!isBattleStart)
            {
                return;
            }
            
            // Tutorial mode redraws each value as a random value minus 16383, floored at 4095,
            // then puts the first timer at 32767 so it is the highest.
            if (isTutorial)
            {
                // Boost fastest turn, floor slow decks.
                foreach (BattleTimer battleTimer in turnTimers)
                {
                    battleTimer.TimerValue = Math.Max(Random.Range(0, startingMaxRange) - (startingMaxRange / 2), startingMaxRange / 8);
                }
                turnTimers[0].TimerValue = startingMaxRange;
            }
            
            // Find the fastest battleTimer.
            BattleTimer fastestBattleTimer = null;

            // Ties keep the earlier timer, because only a strictly larger value replaces it.
            foreach (BattleTimer turnTimer in turnTimers)
            {
                if (fastestBattleTimer == null)
                {
                    fastestBattleTimer = turnTimer;
                }
                else if (turnTimer.TimerValue > fastestBattleTimer.TimerValue)
                {
                    fastestBattleTimer = turnTimer;
                }
            }

            // Get the distance from the maxed battle timer to where they would be in the max range.
            int targetMaximumBattleTimer = 57343;

            int adjustBy = targetMaximumBattleTimer - fastestBattleTimer.TimerValue;

            // Set the max battletimer to the difference used for the rest.
            fastestBattleTimer.TimerValue = targetMaximumBattleTimer;

            // Adjust the others by the same difference
            foreach (var t in turnTimers)
            {
                if (t != fastestBattleTimer)
                {
                    t.TimerValue += adjustBy;
                }
            }
        }

        /// <summary>
        /// Only randomizes, with no shift toward the target value used at battle start.
        /// </summary>
        public void SetStartingTimersForNewlySpawnedEnemies(List<BattleTimer> turnTimers)
        {
            int startingMaxRange = 32767; //(ushort.MaxValue / 2) - 1
            
            foreach (BattleTimer turnTimer in turnTimers)
            {
                turnTimer.TimerValue = Random.Range(0, startingMaxRange);
            }
        }

        public void QueueBattleActor(Actor battleActor)
        {
            actorTurnQueue.Add(battleActor);
        }

        /// <summary>
        /// Forces TurnExecute whatever the current state, which is how a choice made in the
        /// player's menu leaves PlayerChooseAction.
        /// </summary>
        public void QueueBattleTurn(BattleTurn battleTurn)
        {
            battleTurns.Add(battleTurn);
            battleState = BattleState.TurnExecute;
        }

        /// <summary>
        /// PerformAction starts the action; TurnInProgress then waits for its Complete flag.
        /// </summary>
        private void startTurn(BattleTurn battleTurn)
        {
            currentBattleTurn = battleTurn;
            currentBattleTurn.Action.PerformAction(battleTurn.Targets);
        }

        private void endTurn(BattleTurn battleTurn)
        {
            // Reset so the action begins its next use not yet complete.
            currentBattleTurn.Action.Complete = false;

            if (!battleTurn.IsStatusEffectTurn) //Status effects don't have a queued turn so no need to remove.
            {
                // Only actor turns came from a full timer, so only they reset the timer and leave
                // actorTurnQueue.
                battleTurn.Actor.TurnTimer.ResetTimer();
                actorTurnQueue.Remove(currentBattleTurn.Actor);
            }

            battleTurns.Remove(currentBattleTurn);
            battleState = BattleState.TurnEndCutsceneCheck;
        }

        private IEnumerator PostTurnWait()
        {
            yield return new WaitForSeconds(PauseForSecondsPostTurn);
            battleState = BattleState.WaitForTurnCutsceneCheck;
        }

        /// <summary>
        /// These setters let the GUI move between choosing an action and picking a target;
        /// PlayerChooseEnemy has no case in Update.
        /// </summary>
        public void StartSelectEnemy()
        {
            battleState = BattleState.PlayerChooseEnemy;
        }

        public void StartSelectSelf()
        {
            battleState = BattleState.PlayerChooseSelf;
        }

        public void CancelSelectEnemy()
        {
            battleState = BattleState.PlayerChooseAction;
        }

        public void CancelSelectSelf()
        {
            battleState = BattleState.PlayerChooseAction;
        }

        private void updateSliders()
        {
            // Skipped until a character sheet is assigned.
            if (PlayerActor.CharacterSheet == null)
                return;

            /* Timer - Main timer for characters to get a turn. */
            Raise(new ProgressUpdateEvent(ProgressBarType.Timer, PlayerActor.TurnTimer.GetValueAsPercentage(), PlayerActor.TurnTimer.UnitSize, PlayerActor.TurnTimer.TimerValue));
            /* Health */
            Raise(new ProgressUpdateEvent(ProgressBarType.Health, PlayerActor.CharacterSheet.HealthMax / 100.0f * PlayerActor.CharacterSheet.Health, PlayerActor.CharacterSheet.HealthMax, PlayerActor.CharacterSheet.Health));
            /* Magic */
            Raise(new ProgressUpdateEvent(ProgressBarType.Magic, PlayerActor.CharacterSheet.MagicMax / 100.0f * PlayerActor.CharacterSheet.Magic, PlayerActor.CharacterSheet.MagicMax, PlayerActor.CharacterSheet.Magic));
            /* Bonus Move Meter */
            Raise(new ProgressUpdateEvent(ProgressBarType.BonusMove, 2.55f * PlayerActor.CharacterSheet.BonusMoveMeter, CharacterSheet.BonusMoveMeterMax, (int)PlayerActor.CharacterSheet.BonusMoveMeter));
        }

        /// <summary>
        /// Sorts AliveEnemyActors in place by the EnemyIndex found on each enemy or its parents and
        /// returns that same list, so callers share the live list.
        /// </summary>
        public List<Actor> GetAliveEnemies()
        {
            AliveEnemyActors.Sort((e1, e2) =>
                e1.GetComponentInParent<EnemyIndex>().Index.CompareTo(
                    e2.GetComponentInParent<EnemyIndex>().Index));


            return AliveEnemyActors;
        }

        public List<Actor> GetDeadEnemies()
        {
            // Covers every spawned enemy, active or not, judged by IsDead.
            return EnemyActors.FindAll(enemy => enemy.IsDead());
        }

        public void FinishInstallingSoftware()
        {
            BattleGuiManager.ShowMenuFromInstall();
        }

        public bool BattleHasBoss()
        {
            bool hasBoss = false;
            
            foreach (Actor enemyActor in EnemyActors)
            {
                EnemyAttackable enemyAttackable = enemyActor.GetComponent<EnemyAttackable>();
                
                if (enemyAttackable != null && enemyAttackable.IsBoss)
                {
                    hasBoss = true;
                    break;
                }
            }

            return hasBoss;
        }

        /// <summary>
        /// Always enters Cutscene, even without data; the controller then reports
        /// currentBattleState back as the next state.
        /// </summary>
        private void playCutscene(BattleState currentBattleState)
        {
            BattleCutsceneController.PlayCutscene(battleCutsceneData, currentBattleState);
            battleState = BattleState.Cutscene;
        }
        
        private IEnumerator EndOfBattleWinWait()
        {
            yield return new WaitForSeconds(3.5f);
            Raise(new BattleWinEvent());
        }

        private IEnumerator EndOfBattleLoseWait()
        {
            yield return new WaitForSeconds(3.5f);
            Raise(new BattleEndEvent(false));
        }
    }
}
