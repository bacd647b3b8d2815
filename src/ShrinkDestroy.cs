using UnityEngine;

namespace VoidPaid.Classes
{
    public class ShrinkDestroy : MonoBehaviour
    {
        public float shrinkAmount;
        /// <summary>
        /// At 0.9 from unit scale, removed after 32 steps. Values of 1 or more never remove it.
        /// </summary>
        public void FixedUpdate()
        {
            this.gameObject.transform.localScale *= shrinkAmount;
            if (this.gameObject.transform.localScale.magnitude < 0.06f)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
