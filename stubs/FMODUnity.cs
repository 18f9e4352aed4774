// Stand-in for FMOD's Unity emitter (FMODUnity): Play prints the emitter's object name in place of the sound.
using System;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour { public void Play() => Console.WriteLine($"[sound] {name}"); }
}
