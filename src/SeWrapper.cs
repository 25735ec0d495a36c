/*
 * Forwards each sound-effect request to the SeManager found in the scene, so the sound plays from
 * that object rather than from the caller's.
 */
using UnityEngine;

/// <summary>
/// SE周り関数のラッパー.
/// Panel上でSEを鳴らすと、Panelが非アクティブになってしまい再生が停止されてしまう。
/// そのためラッパーを用意し、SEManagerを探し出して呼ぶことで回避している。
/// </summary>
public class SeWrapper : MonoBehaviour
{
    // 攻撃SEを再生する
    public void PlayAttack()
    {
        // Searched anew on every call, so it finds whichever SeManager is present at that moment.
        GameObject.FindObjectOfType<SeManager>().PlayAttack();
    }

    // 倒したSEを再生する
    public void PlayDefeat()
    {
        GameObject.FindObjectOfType<SeManager>().PlayDefeat();
    }

    // 動くSEを再生する
    public void PlayMove()
    {
        GameObject.FindObjectOfType<SeManager>().PlayMove();
    }

    // レベルが上がった時のSEを再生する
    public void PlayLevelUpCount()
    {
        GameObject.FindObjectOfType<SeManager>().PlayLevelUpCount();
    }

    // 決定SEを再生する
    public void PlayDecision()
    {
        GameObject.FindObjectOfType<SeManager>().PlayDecision();
    }

    // キャンセルSEを再生する
    public void PlayCancel()
    {
        GameObject.FindObjectOfType<SeManager>().PlayCancel();
    }
}
