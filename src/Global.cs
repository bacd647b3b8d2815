using UnityEngine;

namespace StupidTemplate.Mods
{
    public class Global
    {
        /// <summary>
        /// Destroys every collider on the object, so that it never blocks a ray.
        /// </summary>
        public static void WipeColliders(GameObject obj)
        {
            foreach (Collider collider in obj.GetComponents<Collider>())
            {
                Object.Destroy(collider);
            }
        }
    }
}
