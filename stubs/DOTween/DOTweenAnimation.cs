// Stand-in for DOTween Pro's DOTweenAnimation component: an inspector-made scale pulse (to endValueV3 and back, for ever)
// that DOPlayById starts or resumes and DOPause pauses.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>The id DOPlayById names; left empty, any id plays it.</summary>
        public string id = "";
        public float duration = 0.3f;
        public Vector3 endValueV3 = new Vector3(1.2f, 1.2f, 1.2f);

        private Tween tween;

        public void DOPlayById(string id)
        {
            if (!string.IsNullOrEmpty(this.id) && this.id != id)
                return;
            if (tween == null || !tween.active)
                tween = transform.DOScale(endValueV3, duration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            tween.playing = true;
        }

        public void DOPause()
        {
            if (tween != null)
                tween.playing = false;
        }
    }
}
