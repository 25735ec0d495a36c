/*
 * Plays two goddess cutscenes, one for the opening and one after death, as coroutines callers can
 * wait on through the returned Coroutine. Both sequences start with both covers black, fade the
 * front cover away and type lines into the message view. They then reveal the background, start
 * the player's animator and light the target. Each ends by lifting the player off screen and
 * fading to black. They differ only in dialogue, and the opening has one extra line before the
 * background appears.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConversationSceneManager : MonoBehaviour {
	[SerializeField] private SpriteRenderer player;
	[SerializeField] private SpriteRenderer goddes;
	[SerializeField] private TargetLight targetLight;
	[SerializeField] private Image backgroundCover;
	[SerializeField] private Image frontCover;
	[SerializeField] private MessageView messageView;
	/// <summary>
	/// Returning the Coroutine lets the caller yield until the cutscene, including its final fade
	/// to black, has finished.
	/// </summary>
	public Coroutine ShowOpening() {
		return StartCoroutine(OpeningCoroutine());
	}

	public Coroutine ShowDead() {
		return StartCoroutine(DeadCoroutine());
	}

	private IEnumerator OpeningCoroutine() {
		FindObjectOfType<BgmManager>().PlayMain();
		frontCover.color = Color.black;
		backgroundCover.color = Color.black;
		yield return new WaitForSeconds(1f);
		yield return frontCover.DOColor(Color.clear, 1f).WaitForCompletion();
		// The speaker stays unnamed until the background is revealed, then is named as the
		// goddess.
		messageView.NameText = "???";
		yield return messageView.ShowTextMessage("．．．．．です．．．．", 0.05f);
		yield return new WaitForSeconds(1f);
		yield return messageView.ShowTextMessage("目覚．．．です．勇．．", 0.05f);
		yield return backgroundCover.DOColor(Color.clear, 0.5f).WaitForCompletion();
		yield return new WaitForSeconds(1f);
		messageView.NameText = "女神";
		yield return messageView.ShowTextMessage("目覚めるのです、勇者よ", 0.05f);
		yield return new WaitForSeconds(1f);
		// The animator is enabled only here, so the player stays still until this point.
		var animator = player.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play("Default");
		yield return new WaitForSeconds(3f);
		yield return messageView.ShowTextMessage("勇者よ。魔王に負けてしまったのですね\nここで修業をして\nもう一度魔王に立ち向かう力をつけるのです", 0.05f);
		yield return new WaitForSeconds(1.5f);
		yield return messageView.ShowTextMessage("さぁ、勇者よ！行くのです！", 0.05f);
		yield return new WaitForSeconds(1f);
		yield return targetLight.Show(0.5f);
		// The position is captured once so both moves are relative to the start: a 0.5-unit rise
		// over 1 s, then a 10-unit rise in 0.5 s that carries the player off screen.
		var playerOriginalPosition = player.transform.position;
		yield return player.transform.DOMove(playerOriginalPosition + 0.5f * Vector3.up, 1f).WaitForCompletion();
		yield return new WaitForSeconds(1f);
		yield return player.transform.DOMove(playerOriginalPosition + 10f * Vector3.up, 0.5f).WaitForCompletion();
		yield return frontCover.DOColor(Color.black, 0.5f).WaitForCompletion();
	}
	/// <summary>
	/// Same sequence as the opening, without the first murmured line and with different dialogue.
	/// </summary>
	private IEnumerator DeadCoroutine() {
		FindObjectOfType<BgmManager>().PlayMain();
		frontCover.color = Color.black;
		backgroundCover.color = Color.black;
		yield return new WaitForSeconds(1f);
		yield return frontCover.DOColor(Color.clear, 1f).WaitForCompletion();
		messageView.NameText = "???";
		yield return messageView.ShowTextMessage("目覚．．．です．勇．．", 0.05f);
		yield return backgroundCover.DOColor(Color.clear, 0.5f).WaitForCompletion();
		yield return new WaitForSeconds(1f);
		messageView.NameText = "女神";
		yield return messageView.ShowTextMessage("目覚めるのです、勇者よ", 0.05f);
		yield return new WaitForSeconds(1f);
		var animator = player.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play("Default");
		yield return new WaitForSeconds(3f);
		yield return messageView.ShowTextMessage("あぁ、勇者よ。負けてしまったのですね\nレベルはそのままですが\n1階からもう一度です", 0.05f);
		yield return new WaitForSeconds(1.5f);
		yield return messageView.ShowTextMessage("さぁ、勇者よ！行くのです！", 0.05f);
		yield return new WaitForSeconds(1f);
		yield return targetLight.Show(0.5f);
		var playerOriginalPosition = player.transform.position;
		yield return player.transform.DOMove(playerOriginalPosition + 0.5f * Vector3.up, 1f).WaitForCompletion();
		yield return new WaitForSeconds(1f);
		yield return player.transform.DOMove(playerOriginalPosition + 10f * Vector3.up, 0.5f).WaitForCompletion();
		yield return frontCover.DOColor(Color.black, 0.5f).WaitForCompletion();
	}
}
