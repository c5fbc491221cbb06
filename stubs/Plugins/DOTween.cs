// Replaces the outside script DOTween: fading an AudioSource's volume over scaled time, and killing
// the tweens that carry an id.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal object id;
        internal bool killed;

        public Tweener SetId(object id)
        {
            this.id = id;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> running = new List<Tweener>();

        /// <summary>Stops the tweens with that id; complete is not used by the game.</summary>
        public static int Kill(object id, bool complete = false)
        {
            foreach (Tweener tween in running.FindAll(t => Equals(t.id, id))) tween.killed = true;
            return running.RemoveAll(t => t.killed);
        }
    }

    /// <summary>The script on a faded source's object whose coroutines run its fades.</summary>
    public class TweenRunner : MonoBehaviour
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            Tweener tween = new Tweener();
            DOTween.running.Add(tween);
            TweenRunner runner = target.GetComponent<TweenRunner>() ?? target.gameObject.AddComponent<TweenRunner>();
            runner.StartCoroutine(Fade(target, tween, target.volume, endValue, duration));
            return tween;
        }

        static IEnumerator Fade(AudioSource target, Tweener tween, float from, float to, float duration)
        {
            float played = 0;
            while (!tween.killed && played < duration - 1e-4f)
            {
                yield return null;
                played += Time.deltaTime;
                target.volume = from + (to - from) * Mathf.Min(1, played / duration);
            }
            DOTween.running.Remove(tween);
        }
    }
}
