/*
 * Fades this panel's CanvasGroup in or out with DOTween and plays its AudioSource only when sound
 * is enabled; Show and Hide return the tweener so callers can chain on it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource), typeof(CanvasGroup))]
public class RespawnView : MonoBehaviour {

	public void PlaySound() {
		if (ConfigUtility.IsEnableSound()) {
			GetComponent<AudioSource>().Play();
		}
	}

	[SerializeField] Text text;
	public Text Text {
		get {
			return text;
		}
	}

	public Tweener Show(float duration) {
		return GetComponent<CanvasGroup>().DOFade(1f, duration);
	}

	public Tweener Hide(float duration) {
		return GetComponent<CanvasGroup>().DOFade(0f, duration);
	}

}
