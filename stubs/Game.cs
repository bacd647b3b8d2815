// Stand-in for the game's classes that src/ calls: plain fields that the game sets.
using UnityEngine;

public class VRRig : MonoBehaviour
{
}

public class GorillaTagger
{
    public static GorillaTagger Instance;
    public Transform leftHandTransform, rightHandTransform;
}

public class ControllerInputPoller
{
    public static ControllerInputPoller instance;
    public bool leftGrab, rightGrab;
    public float leftControllerIndexFloat, rightControllerIndexFloat;
}

namespace GorillaLocomotion
{
    public class Player
    {
        public static Player Instance;
        public Transform leftControllerTransform, rightControllerTransform;
    }
}
