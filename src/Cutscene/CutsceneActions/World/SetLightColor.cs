/*
 * Assigns Color to the referenced Light and completes at once, within the same call.
 */
using UnityEngine;

namespace Code.Game.Cutscene.CutsceneActions.World
{
    public class SetLightColor : BaseCutsceneAction
    {
        public Light Light;
        public Color Color;

        public override void PerformAction()
        {
            Light.color = Color;

            Complete = true;
        }
    }
}
