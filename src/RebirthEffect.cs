/*
 * Plays a rebirth sequence on a character: after a second the effect moves onto the character and
 * its TargetLight fades in, then the character steps one unit forward, pauses, dashes twenty units
 * forward in half a second and is destroyed. Play returns the Coroutine so callers can yield until
 * it finishes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class RebirthEffect : MonoBehaviour
{
    [SerializeField]
    TargetLight targetLight;

    public Coroutine Play(Transform character)
    {
        return StartCoroutine(PlayCoroutine(character));
    }

    IEnumerator PlayCoroutine(Transform character)
    {
        yield return new WaitForSeconds(1f);
        transform.position = character.transform.position;
        var duration = 0.5f;
        yield return targetLight.Show(duration);

        yield return new WaitForSeconds(1f);

        var originalPosition = character.transform.position;
        yield return character.DOMove(originalPosition + Vector3.forward, 1)
            .WaitForCompletion();

        yield return new WaitForSeconds(1f);

        yield return character.DOMove(originalPosition + Vector3.forward * 20, 0.5f)
            .WaitForCompletion();

        Destroy(character.gameObject);
    }
}
