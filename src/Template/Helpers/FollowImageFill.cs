/*
 * While active is set and both images are assigned, copies originImage's fill amount to
 * targetImage every frame, so the target mirrors the origin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Template.Helpers
{
    public class FollowImageFill : MonoBehaviour
    {
        public Image originImage;
        public Image targetImage;
        public bool active;

        private void Update()
        {
            if(active)
            if (originImage != null && targetImage != null)
            {
                targetImage.fillAmount = originImage.fillAmount;
            }
        }
    }
}
