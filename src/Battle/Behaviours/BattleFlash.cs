/*
 * Drives a full-screen colour flash. The image starts fully transparent, and each
 * BattleCameraFlashEvent sets it to the event's colour and tweens it back to transparent black
 * over the event's duration. Ease.Flash repeats the flash for the event's count, and IsEnabled
 * switches the response off.
 */
using Code.Events.EventTypes.Battle;
using Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Game.Battle.Behaviours
{
    public class BattleFlash : JMMonoBehaviour
    {
        public bool IsEnabled = true;
        
        public Image Image;

        public void Start()
        {
            Image.color = new UnityEngine.Color(0,0,0,0);
            this.AddListener<BattleCameraFlashEvent>(OnBattleCameraFlash);
        }

        public void OnBattleCameraFlash(BattleCameraFlashEvent battleCameraFlashEvent)
        {
            if (IsEnabled)
            {
                Image.color = battleCameraFlashEvent.Color;
                // Ease.Flash takes the flash count as its overshoot argument.
                Image.DOColor(new UnityEngine.Color(0f,0f,0f,0f), battleCameraFlashEvent.Duration).SetEase(Ease.Flash, battleCameraFlashEvent.Flashes);
            }
        }
    }
}
