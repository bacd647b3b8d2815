using UnityEngine;
using VoidPaid.Classes;

// The game's part: the player, whose hands also serve as its controllers.
Transform leftHand = new GameObject("LeftHand").transform;
Transform rightHand = new GameObject("RightHand").transform;
GorillaTagger.Instance = new GorillaTagger { leftHandTransform = leftHand, rightHandTransform = rightHand };
ControllerInputPoller.instance = new ControllerInputPoller();
GorillaLocomotion.Player.Instance = new GorillaLocomotion.Player { leftControllerTransform = leftHand, rightControllerTransform = rightHand };

// The menu's part: the aiming pointer, once a frame, at an avatar ahead of the right hand.
GameObject avatar = GameObject.CreatePrimitive(PrimitiveType.Sphere);
avatar.name = "Avatar";
avatar.AddComponent<VRRig>();
avatar.transform.position = new Vector3(0f, 1f, 5f);
rightHand.position = new Vector3(0f, 1f, 0f);
rightHand.up = new Vector3(0f, 0f, -1f);
Aim("grip", true, 0f);
Aim("grip and trigger", true, 1f);
rightHand.up = new Vector3(0f, 0f, 1f);
Aim("turned away", true, 0f);
Aim("released", false, 0f);

void Aim(string frame, bool grip, float trigger)
{
    ControllerInputPoller.instance.rightGrab = grip;
    ControllerInputPoller.instance.rightControllerIndexFloat = trigger;
    GunInfo info = GunLib.RenderGun();
    string locked = info.LockedOnRig ? info.LockedOnRig.gameObject.name : "none";
    string pointer = GunLib.gunPointer ? GunLib.gunPointer.transform.position.ToString() : "none";
    System.Console.WriteLine($"{frame}: grip {info.gripPressed}, trigger {info.triggerPressed}, hit {info.hitInfo.point}, locked {locked}, pointer {pointer}");
    Engine.Step();
}

// The menu's part: a sound from the URL given, at a point, until its object is removed.
AudioDownloader.PlayAudioFromUrl(args[0], new Vector3(0f, 1f, 2f), 0.5f);
GameObject sfx = GameObject.Find("sfxthingy");
while (sfx && !sfx.GetComponent<AudioSource>())
{
    Engine.Step();
}
if (sfx)
{
    AudioSource source = sfx.GetComponent<AudioSource>();
    System.Console.WriteLine($"clip {source.clip.length:F3} s, volume {source.volume}, spatial blend {source.spatialBlend}, doppler {source.dopplerLevel}, playing {source.isPlaying} at {Time.time:F3} s");
}
while (sfx)
{
    Engine.Step();
}
System.Console.WriteLine($"sfxthingy removed at {Time.time:F3} s");

// The menu's part: a sphere that shrinks away.
GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
sphere.AddComponent<ShrinkDestroy>().shrinkAmount = 0.9f;
int steps = 0;
while (sphere)
{
    Engine.Step();
    steps++;
}
System.Console.WriteLine($"sphere removed after {steps} steps");
