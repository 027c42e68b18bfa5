// Stand-in for LeanTween, the tween library, which no package registry serves: a small working
// replacement for the tweens the game makes. A tween moves its value from where it stands to the
// target over its time, frame by frame, then calls its completion.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal Action<float> apply;
    internal float from;
    internal float to;
    internal float time;
    internal float elapsed;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static GameObject updater;

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        float from = gameObject.transform.rotation.eulerAngles.z;
        return Add(gameObject, from > 180f ? from - 360f : from, to, time, z => gameObject.transform.rotation = Quaternion.Euler(0f, 0f, z));
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, gameObject.transform.localPosition.x, to, time, x =>
        {
            Vector3 local = gameObject.transform.localPosition;
            local.x = x;
            gameObject.transform.localPosition = local;
        });
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, gameObject.transform.position.x, to, time, x =>
        {
            Vector3 world = gameObject.transform.position;
            world.x = x;
            gameObject.transform.position = world;
        });
    }

    private static LTDescr Add(GameObject target, float from, float to, float time, Action<float> apply)
    {
        if (updater == null)
        {
            updater = new GameObject("LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(updater);
            updater.AddComponent<Updater>();
        }
        LTDescr tween = new LTDescr { target = target, from = from, to = to, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    private class Updater : MonoBehaviour
    {
        private void Update()
        {
            foreach (LTDescr tween in tweens.ToArray())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                bool done = tween.elapsed >= tween.time;
                // Linear only: this stub has no ease curves, while LeanTween lets a tween take one
                // through setEase.
                tween.apply(done ? tween.to : tween.from + (tween.to - tween.from) * tween.elapsed / tween.time);
                if (done)
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
