/*
 * Turns a trigger volume into an interactable exit that, on Action, raises a WarpToPortalEvent
 * carrying itself. IsPortalEnabled decides whether it works from cutscene progress in the session
 * data and from the IsEnabled flag, which DisableOnExit can clear after the player leaves once. It
 * also drives a child PortalArrow. Update shows the arrow while nothing is inside the trigger and
 * the portal is enabled, and the trigger callbacks hide it while something is inside.
 */
using Code.Events.EventTypes.World;
using Code.Game.Behaviours.Environment;
using Code.Game.Cutscene;
using Code.Game.Entities;
using Code.Game.Session;
using Code.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Code.Game.Behaviours
{
    public class PortalBehaviour : InteractableBehaviour
    {
        public Vector3 PlayerSpawnPosition = Vector3.zero;
        [HideInInspector] public string PortalId = null;
        public bool IsPrimary = false;
        public GameObject ArrowSprite = null;
        [HideInInspector] public string TargetMap = null;
        [HideInInspector] public string TargetPortal = null;
        public bool IsEnabled = true;
        public List<CutsceneMeta> RequiredCutscenes = new List<CutsceneMeta>();
        public List<CutsceneMeta> LockCutscenes = new List<CutsceneMeta>();
        public bool Auto = false;
        public bool DisableOnExit = false;
        public bool IsFake = false;

        public AmbientLightLerper StartingLight;
        public bool UseEndColor;
        public AmbientSFXLerper StartingEnvironmentalSFX;
        public bool UseEndVolume;

        /// <summary>
        /// Set by OnTriggerEnter for any collider and cleared by OnTriggerExit; while it is set,
        /// Update leaves the arrow alone.
        /// </summary>
        private bool isColliding = false;
        private PortalArrow portalArrow = null;
        public AutomaticDoorBehaviour AutomaticDoorBehaviour = null; 

        public void Awake()
        {
            SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();

            // Defaults ArrowSprite to the first child SpriteRenderer's object when none is
            // assigned.
            if (ArrowSprite == null && spriteRenderer != null)
            {
                ArrowSprite = spriteRenderer.gameObject;
            }

            if (portalArrow == null)
            {
                portalArrow = GetComponentInChildren<PortalArrow>();
                if (portalArrow)
                {
                    portalArrow.HideArrow();
                }
            }
        }

        public void Update()
        {
            if (portalArrow != null)
            {
                if (!isColliding)
                {
                    if (IsPortalEnabled())
                    {
                        portalArrow.ShowArrow();
                    }
                    else
                    {
                        portalArrow.HideArrow();
                    }
                }
            }
        }

        private void OnDrawGizmos()
        {
            var cubeCollider = GetComponent<BoxCollider>();

            Gizmos.color = Color.red;
            Vector3 colliderScale = new Vector3(cubeCollider.size.x * transform.lossyScale.x, cubeCollider.size.y * transform.lossyScale.y, cubeCollider.size.z * transform.lossyScale.z);
            Gizmos.DrawWireCube(transform.TransformPoint(cubeCollider.center), colliderScale);
            // The spawn point is local to the portal and is drawn as a sphere of radius 4.
            Gizmos.DrawSphere(transform.TransformPoint(PlayerSpawnPosition), 4);
        }

        public override void Interact(PlayerEntity playerEntity, bool actionWasPressed)
        {
            if (IsPortalEnabled())
            {
                // A fake portal still counts as enabled for the arrow, but it never warps and
                // never shows the exit sign.
                if (actionWasPressed && !IsFake)
                {
                    if (AutomaticDoorBehaviour != null)
                    {
                        // Closes the linked automatic doors before the warp event is raised.
                        AutomaticDoorBehaviour.CloseDoors(false, true);
                    }
                    SingletonMonoBehaviour<AudioController>.Instance.PlayGuiSfx(GuiSFX.Confirm);
                    // The warp itself is carried out by whatever handles WarpToPortalEvent.
                    Raise(new WarpToPortalEvent(this));
                }
            }
        }

        public override void TriggerStay(PlayerEntity playerEntity, bool sceneIsPlaying)
        {
            bool portalIsEnabled = IsPortalEnabled();
            if (portalIsEnabled && !IsFake)
            {
                // Shown on each physics step the player stays inside an enabled, real portal.
                playerEntity.ShowExitSign();
            }

            if (portalIsEnabled && portalArrow != null)
            {
                portalArrow.HideArrow();
            }
        }

        public override bool IsInteractable(PlayerEntity playerEntity)
        {
            return IsPortalEnabled() && !IsFake;
        }

        private void OnTriggerEnter(Collider col)
        {
            if (IsPortalEnabled() && portalArrow != null)
            {
                portalArrow.HideArrow();
            }
            isColliding = true;
        }

        private void OnTriggerExit(Collider col)
        {
            if (col.gameObject.tag == "Player")
            {
                // Makes the portal single-use: once the player walks out, IsEnabled is cleared and
                // IsPortalEnabled stays false.
                if (DisableOnExit && IsPortalEnabled())
                {
                    IsEnabled = false;
                }
            }

            if (IsPortalEnabled() && portalArrow != null)
            {
                portalArrow.ShowArrow();
            }
            isColliding = false;
        }

        public void Warp()
        {
        }

        /// <summary>
        /// Enabled only when every RequiredCutscenes entry is completed, the portal is not locked
        /// and IsEnabled is set; without a SessionManager it returns false.
        /// </summary>
        public bool IsPortalEnabled()
        {
            if (SessionManager.Instance == null)
            {
                return false;
            }

            bool requirementsSatisfied = true;
            foreach (CutsceneMeta cutscene in RequiredCutscenes)
            {
                // E.g. required [A, B] with only A completed gives false; an empty list passes.
                requirementsSatisfied = requirementsSatisfied && SessionManager.Instance.SessionData.CompletedCutscenes.Contains(cutscene);
            }

            // Locked only when every LockCutscenes entry is completed; locks [C, D] with only C
            // done leave the portal open, and an empty list never locks.
            bool disabledByCutscene = true;
            if (LockCutscenes.Count > 0)
            {
                foreach (CutsceneMeta cutscene in LockCutscenes)
                {
                    disabledByCutscene = disabledByCutscene && SessionManager.Instance.SessionData.CompletedCutscenes.Contains(cutscene);
                }
            }
            else
            {
                disabledByCutscene = false;
            }

            return requirementsSatisfied && !disabledByCutscene && this.IsEnabled;
        }
    }
}
