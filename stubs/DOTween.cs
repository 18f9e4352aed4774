// Stand-in for DOTween (DG.Tweening): each tween is a behaviour of its own object, moved on by the engine's frames.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween : MonoBehaviour
    {
        internal Action<float> blend;
        internal float duration;
        private Action complete;
        private float time;
        public Tween OnComplete(Action action) { complete = action; return this; }

        private void Update()
        {
            time += Time.deltaTime;
            // Progress here is linear, unlike DOTween, whose default ease is OutQuad.
            blend(Mathf.Clamp01(time / duration));
            if (time < duration) return;
            enabled = false;
            complete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        private static Tween Start(Action<float> blend, float duration) { var tween = new GameObject("Tween").AddComponent<Tween>(); tween.blend = blend; tween.duration = duration; return tween; }
        public static Tween DOMove(this Transform target, Vector3 to, float duration) { var from = target.position; return Start(t => target.position = Vector3.Lerp(from, to, t), duration); }
        public static Tween DORotateQuaternion(this Transform target, Quaternion to, float duration) { var from = target.rotation; return Start(t => target.rotation = Quaternion.Lerp(from, to, t), duration); }
        public static Tween DOFloat(this Material target, float to, string property, float duration) { var from = target.GetFloat(property); return Start(t => target.SetFloat(property, from + (to - from) * t), duration); }
        public static Tween DOColor(this Image target, Color to, float duration) { var from = target.color; return Start(t => target.color = Color.Lerp(from, to, t), duration); }
    }
}
