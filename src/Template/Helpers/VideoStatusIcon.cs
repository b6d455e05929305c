/*
 * Flashes a status sprite: Show picks a sprite by index, scales the icon from zero up to
 * maxScaleValue with DOTween, then hides it when the tween completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace Template.Helpers
{
    public class VideoStatusIcon : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Settings settings;


        [System.Serializable]
        public class Settings : BaseSettings
        {
            public float maxScaleValue;
            public float tweenTime;
            public Ease ease;
            public List<Sprite> statusIcons;
        }

        public void Show(bool enable, int type)
        {
            // Killing the running tween first keeps an earlier OnComplete from hiding the new
            // flash.
            transform.DOKill();
            transform.localScale = Vector3.zero;
            SetControlIcon(type);
            gameObject.SetActive(enable);
            transform.DOScale(settings.maxScaleValue, settings.tweenTime).SetEase(settings.ease).OnComplete(Deactivate);
        }

        void Deactivate()
        {
            gameObject.SetActive(false);
        }


        private void SetControlIcon(int type)
        {
            // type must be a valid index into statusIcons.
            icon.sprite = settings.statusIcons[type];
        }
    }
}
