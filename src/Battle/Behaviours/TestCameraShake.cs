/*
 * Holds a list of CameraShakeParameters assets and a set of single shake values (amount, duration,
 * vibration, randomness, fade) that match CameraShakeEvent's arguments. The class has no methods.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Code.Events.EventTypes;
using Code.Game.CameraUtils;
using Code.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Code.Game.Battle.Behaviours
{
    public class TestCameraShake : JMMonoBehaviour
    {
        public List<CameraShakeParameters> CameraShakeParameters = new List<CameraShakeParameters>();
        
        public float Amount;
        public float Duration = 3;
        public int Vibration;
        public float Randomness;
        public bool Fade;
    }
}
