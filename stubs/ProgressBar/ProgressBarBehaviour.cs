// Stand-in for the ProgressBar package (ProgressBar.ProgressBarBehaviour): keeps the fill percentage and counts OnComplete.
using UnityEngine;

namespace ProgressBar
{
    public class ProgressBarBehaviour : MonoBehaviour
    {
        [SerializeField] private float m_Value;

        /// <summary>The fill, in percent (0..100).</summary>
        public float Value
        {
            get { return m_Value; }
        }

        /// <summary>How many times OnComplete was called.</summary>
        public int CompleteCount { get; private set; }

        /// <summary>Sets the fill in percent; transition would animate the filler there, which nothing here draws.</summary>
        public void SetFillerSizeAsPercentage(float Percent, bool transition = true)
        {
            m_Value = Mathf.Clamp(Percent, 0f, 100f);
        }

        /// <summary>Called by the game when the bar is full.</summary>
        public void OnComplete()
        {
            CompleteCount++;
        }
    }
}
