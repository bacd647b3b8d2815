using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VoidPaid.Classes
{
    /// <summary>
    /// Static aiming helper. Call RenderGun once per frame while the pointer is wanted.
    /// </summary>
    internal class GunLib
    {
		public enum GunMode
		{
			Classic,
			Forward
		}
        public static GunMode currentGunMode = GunMode.Classic;
        public static bool GunsLeftHanded;
        private static LineRenderer lineRenderer; // Renderer for the line
        private static Material lineMaterial;    // Material for the line
        public static GameObject gunPointer;

        private static Vector3 currentControlPoint; // The persistent control point
        private static float lerpSpeed = 4f;       // Adjust this value to control the smoothness

        public static bool GunsLockOn = true;
        public static bool gunUseCooldown = false;
        public static VRRig lockOnRig = null;

        /// <summary>
        /// RenderGun destroys the line object every call, so this check rebuilds it each time.
        /// </summary>
        public static void InitLineRenderer()
        {
            // Create a new LineRenderer
            if (lineRenderer == null)
            {
                if (lineMaterial == null)
                {
                    lineMaterial = new Material(Shader.Find("GUI/Text Shader"));
                    lineMaterial.color = new Color(0.2f, 0f, 0.5f);
                }
                GameObject lineObject = new GameObject("CurvyLine");
                lineRenderer = lineObject.AddComponent<LineRenderer>();
                lineRenderer.material = lineMaterial;
                lineRenderer.startColor = lineMaterial.color;
                lineRenderer.endColor = lineMaterial.color;
                lineRenderer.startWidth = 0.016f; // Line width
                lineRenderer.endWidth = 0.016f;
                lineRenderer.positionCount = 20; // Smoothness
            }
        }

        public static void ActivateLine() { lineRenderer.gameObject.SetActive(true); }
        public static IEnumerator DeactivateLine() {
            yield return null;
            lineRenderer.gameObject.SetActive(false);
        }
        /// <summary>
        /// Returns grip, trigger, hit and lock state for the chosen hand. Releasing grip clears the
        /// lock and returns an empty hit.
        /// </summary>
        public static GunInfo RenderGun()
        {
            RaycastHit hit;
            GunInfo info = new GunInfo();
            InitLineRenderer();
            Vector3 position = GunsLeftHanded ? GorillaTagger.Instance.leftHandTransform.position : GorillaTagger.Instance.rightHandTransform.position;
            if ((GunsLeftHanded && ControllerInputPoller.instance.leftGrab) || (!GunsLeftHanded && ControllerInputPoller.instance.rightGrab))
            {
                info.gripPressed = true;
                // Create Primitive
                gunPointer = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                gunPointer.transform.localScale = Vector3.one * 0.16f;
                StupidTemplate.Mods.Global.WipeColliders(gunPointer);
                gunPointer.GetComponent<Renderer>().material = lineMaterial;
                Vector3 direction = GunsLeftHanded ? (currentGunMode == GunMode.Forward ? GorillaLocomotion.Player.Instance.leftControllerTransform.forward : -GorillaLocomotion.Player.Instance.leftControllerTransform.up) : (currentGunMode == GunMode.Forward ? GorillaLocomotion.Player.Instance.rightControllerTransform.forward : -GorillaLocomotion.Player.Instance.rightControllerTransform.up);
                // The ray starts one unit out along the aim direction, so nothing nearer the hand
                // is hit. A miss leaves hit.point at zero.
                Physics.Raycast(position + direction, direction, out hit);


                gunPointer.transform.position = hit.point;

                VRRig target = hit.collider != null ? hit.collider.GetComponentInParent<VRRig>() : null;

                // While locked, the pointer and the reported hit follow the locked avatar instead
                // of the ray.
                if (GunsLockOn)
                {
                    if (lockOnRig != null)
                    {
                        gunPointer.transform.position = lockOnRig.transform.position;
                        hit.point = gunPointer.transform.position;
                        target = lockOnRig;
                    }
                }

                // The trigger counts as pressed at 0.6 or more of its analog range.
                if ((GunsLeftHanded && ControllerInputPoller.instance.leftControllerIndexFloat >= 0.6f) || (!GunsLeftHanded && ControllerInputPoller.instance.rightControllerIndexFloat >= 0.6f))
                {
                    info.triggerPressed = true;
                    // With lock-on, the trigger only retargets when it hits an avatar, so pulling
                    // it over empty space keeps the lock. Without lock-on, the lock follows
                    // whatever the ray hits, including nothing.
                    if (GunsLockOn)
                    {
                        if (target != null)
                        {
                            if (target != lockOnRig)
                            {
                                lockOnRig = target;
                            }
                        }
                    }
                    else
                    {
                        lockOnRig = target;
                    }
                }
            }
            else
            {
                hit = new RaycastHit();
                lockOnRig = null;
            }
            // A zero point means no grip or no ray hit, and the line is then left unpositioned.
            if (hit.point != Vector3.zero)
            {
                UpdateLineRendererPositions(position, hit.point);
            }

            if (lineRenderer.gameObject.activeSelf)
            {
                DeactivateLine();
            }
            if (gunPointer != null)
            {
                // A delay of one frame's time keeps the pointer for about one frame. The next call
                // makes a new one.
                Object.Destroy(gunPointer, Time.deltaTime);
            }


            info.hitInfo = hit;
            info.LockedOnRig = lockOnRig;

            if (lineRenderer.gameObject != null)
            {
                Object.Destroy(lineRenderer.gameObject, Time.deltaTime);
            }

            return info;
        }

        /// <summary>
        /// Draws a quadratic Bezier through a control point eased toward the midpoint. At 90 fps
        /// the ease factor is 4/90 ≈ 0.044 per frame, so the curve bends behind a moving end and
        /// straightens once it stops.
        /// </summary>
        private static void UpdateLineRendererPositions(Vector3 startPoint, Vector3 endPoint)
        {
            // Calculate the raw control point for smoothing
            Vector3 rawControlPoint = (startPoint + endPoint) / 2 + new Vector3(0f, 0f, 0f);

            // Smoothly interpolate the persistent control point towards the raw control point
            currentControlPoint = Vector3.Lerp(currentControlPoint, rawControlPoint, Time.deltaTime * lerpSpeed);

            // Update the positions of the line
            for (int i = 0; i < 20; i++)
            {
                float t = i / 19f; // Normalize between 0 and 1
                // i = 0 gives startPoint and i = 19 gives endPoint. The count of 20 must match
                // positionCount.
                Vector3 position = Vector3.Lerp(Vector3.Lerp(startPoint, currentControlPoint, t), Vector3.Lerp(currentControlPoint, endPoint, t), t);
                lineRenderer.SetPosition(i, position);
            }
        }
    }

    public class GunInfo
    {
        public RaycastHit hitInfo;
        public VRRig LockedOnRig;

        public bool triggerPressed;
        public bool gripPressed;
    }
}
