/*
 * Plays a monster's death effect. Particle emission drops from 1000 to 0 over 1.5 s while the
 * sprite stays white for 0.5 s and then fades out during the last second. Both end together, and
 * then the emitter stops. `Play` runs it on this component, so callers can yield on it.
 */
using DG.Tweening;
using SpriteParticleEmitter;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(DynamicEmitter), typeof(SpriteRenderer))]
public class MonsterDeadEffect : MonoBehaviour
{
    public Coroutine Play()
    {
        return StartCoroutine(PlayCoroutine());
    }

    public IEnumerator PlayCoroutine()
    {
        int initialValue = 1000;
        var finalValue = 0;
        var duration = 1.5f;
        float delay = 0.5f;

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        DynamicEmitter dynamicEmitter = GetComponent<DynamicEmitter>();
        dynamicEmitter.Play();
        dynamicEmitter.EmissionRate = initialValue;
        spriteRenderer.color = Color.white;
        // The getter returns the constant start value, so the tween moves only toward 0 and does
        // not read the emitter's current rate.
        DOTween.To(() => initialValue, it => dynamicEmitter.EmissionRate = it, finalValue, duration);
        yield return spriteRenderer.DOColor(Color.clear, duration - delay).SetDelay(delay).WaitForCompletion();
        dynamicEmitter.Stop();
    }
}
