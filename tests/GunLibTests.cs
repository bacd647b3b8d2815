/*
 * Drives GunLib.RenderGun frame by frame, aiming a hand at a static avatar sphere and checking the
 * hit point, the pointer, the line and the rig lock-on. Both tests share the avatar, the engine's
 * live objects and clock, and GunLib's static settings, so parallel runs are turned off. For each
 * test, xUnit runs the constructor anew, and it resets the hands, the input and the gun settings.
 */
using UnityEngine;
using VoidPaid.Classes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GunLibTests
{
    private static readonly GameObject avatar = GameObject.CreatePrimitive(PrimitiveType.Sphere);
    private static readonly VRRig rig = avatar.AddComponent<VRRig>();
    private readonly Transform left = new GameObject("LeftHand").transform;
    private readonly Transform right = new GameObject("RightHand").transform;

    public GunLibTests()
    {
        GorillaTagger.Instance = new GorillaTagger { leftHandTransform = left, rightHandTransform = right };
        ControllerInputPoller.instance = new ControllerInputPoller();
        GorillaLocomotion.Player.Instance = new GorillaLocomotion.Player { leftControllerTransform = left, rightControllerTransform = right };
        GunLib.GunsLeftHanded = false;
        GunLib.currentGunMode = GunLib.GunMode.Classic;
        GunLib.GunsLockOn = true;
        avatar.transform.position = new Vector3(0f, 1f, 5f);
        right.position = new Vector3(0f, 1f, 0f);
        right.up = new Vector3(0f, 0f, -1f);
    }

    // A frame step, then RenderGun with the grip and trigger of the chosen hand alone.
    private static GunInfo Frame(bool grip, float trigger)
    {
        ControllerInputPoller input = ControllerInputPoller.instance;
        // Only the chosen hand gets the grip and trigger, so a gun that reads the wrong hand sees
        // nothing pressed.
        input.leftGrab = grip && GunLib.GunsLeftHanded;
        input.rightGrab = grip && !GunLib.GunsLeftHanded;
        input.leftControllerIndexFloat = GunLib.GunsLeftHanded ? trigger : 0f;
        input.rightControllerIndexFloat = GunLib.GunsLeftHanded ? 0f : trigger;
        Engine.Step();
        return GunLib.RenderGun();
    }

    private static LineRenderer Line() => GameObject.Find("CurvyLine").GetComponent<LineRenderer>();

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, actual.ToString());
    }

    [Fact]
    public void AimsLocksOnAndReleases()
    {
        GunInfo info = Frame(true, 0f);
        Assert.True(info.gripPressed);
        Assert.False(info.triggerPressed);
        // The ray starts at (0,1,0) and runs along +z, against the hand's up of (0,0,-1), and
        // meets the 0.5-radius avatar: o=(0,0,-5), b=-5, disc=25-24.75=0.25, t=5-0.5=4.5.
        Near(new Vector3(0f, 1f, 4.5f), info.hitInfo.point);
        Assert.Same(avatar, info.hitInfo.collider.gameObject);
        Assert.Null(info.LockedOnRig);
        GameObject pointer = GunLib.gunPointer;
        Near(info.hitInfo.point, pointer.transform.position);
        // The pointer carries no collider, so it cannot stop the next frame's ray short of the
        // avatar.
        Assert.Null(pointer.GetComponent<Collider>());
        Near(right.position, Line().GetPosition(0));
        Near(info.hitInfo.point, Line().GetPosition(19));
        Material material = Line().material;

        info = Frame(true, 1f);
        Assert.Same(material, Line().material);
        // Each frame replaces the pointer, so last frame's pointer is already destroyed, while the
        // line keeps its material.
        Assert.True(pointer == null);
        Assert.True(info.triggerPressed);
        Assert.Same(rig, info.LockedOnRig);

        // Turned away, the ray misses, yet the locked rig holds and the hit point moves to the
        // avatar's centre.
        right.up = new Vector3(0f, 0f, 1f);
        info = Frame(true, 1f);
        Assert.Same(rig, info.LockedOnRig);
        Near(avatar.transform.position, info.hitInfo.point);
        Near(avatar.transform.position, GunLib.gunPointer.transform.position);

        info = Frame(false, 0f);
        Assert.False(info.gripPressed);
        Assert.Null(info.LockedOnRig);
        Assert.Equal(Vector3.zero, info.hitInfo.point);
        Assert.Equal(Vector3.zero, Line().GetPosition(19));

        GameObject line = Line().gameObject;
        rig.StartCoroutine(GunLib.DeactivateLine());
        // StartCoroutine runs the routine up to its first yield, which leaves the line active
        // until the next step resumes it.
        Assert.True(line.activeSelf);
        Engine.Step();
        Assert.False(line.activeSelf);
        GunLib.ActivateLine();
        Assert.True(line.activeSelf);
    }

    [Fact]
    public void LeftHandAimsForwardAndLockOnOffFollowsTheRay()
    {
        GunLib.GunsLeftHanded = true;
        GunLib.currentGunMode = GunLib.GunMode.Forward;
        GunLib.GunsLockOn = false;
        left.position = new Vector3(-3f, 1f, 5f);
        left.forward = new Vector3(1f, 0f, 0f);
        GunInfo info = Frame(true, 1f);
        // From (-3,1,5) along +x, the ray meets the sphere's near side at x=-0.5, and the trigger
        // still locks on with GunsLockOn off.
        Near(new Vector3(-0.5f, 1f, 5f), info.hitInfo.point);
        Near(left.position, Line().GetPosition(0));
        Assert.Same(rig, info.LockedOnRig);

        left.forward = new Vector3(-1f, 0f, 0f);
        info = Frame(true, 1f);
        Assert.Null(info.LockedOnRig);
        Assert.Equal(Vector3.zero, info.hitInfo.point);
    }
}
