/*
 * Slides a text panel between two scene points with DOTween. PlayAnimation(true) moves it from
 * exitPoint to enterPoint with the enter duration and ease; false moves it back with the exit
 * settings. Show switches the GameObject on or off, UpdateTxt sets the text, and SetPosition snaps
 * to a point without tweening.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Template.Helpers
{
    public class EnterExitTxtAnimation : MonoBehaviour
    {
        public Settings settings;
        [System.Serializable]
        public class Settings
        {
            public float enterDuration;
            public Ease enterEase;

            public float exitDuration;
            public Ease exitEase;
        }

        [Header("Setup")]
        public Transform enterPoint;
        public Transform exitPoint;
        public TextMeshProUGUI infoTxt;

        public void Show(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public void UpdateTxt(string txt)
        {
            Tools.UpdateText(infoTxt, txt);
        }

        public void SetPosition(bool enter)
        {
            // Snaps at once. A tween that is still running is not killed here and keeps moving the
            // transform.
            transform.position = enter ? enterPoint.position : exitPoint.position;
        }
        
        public void PlayAnimation(bool enter)
        {
            // A running tween is stopped, then it jumps to the opposite point, so the new tween
            // always runs the full path alone.
            transform.DOKill();
            transform.position = enter ? exitPoint.position : enterPoint.position;
            transform.DOMove(enter ? enterPoint.position : exitPoint.position, enter ? settings.enterDuration : settings.exitDuration).SetEase(enter ? settings.enterEase : settings.exitEase);
        }
    }
}
