/*
 * Draws an on-screen debug menu, only in debug builds, for changing battle values and toggling
 * auto attack. The two static flags live on after a scene reload, so the open menu and auto attack
 * carry over into the next scene. Auto attack works by invoking the attack button's click every
 * quarter second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DebugParameterChange : MonoBehaviour
{
    [SerializeField]
    private Button attackButton;

    private Coroutine autoAttackCoroutine;

    /// <summary>
    /// Static, so these flags outlast this component when a scene reloads.
    /// </summary>
    private static bool openDebugButtons;
    private static bool attackAuto;
	// Use this for initialization
	void Start ()
    {
        // Auto attack was on in an earlier scene, so it starts again here.
        if(attackAuto)
        {
            autoAttackCoroutine = StartCoroutine(AutoAttackCoroutine());
        }
	}

    private IEnumerator AutoAttackCoroutine()
    {
        // Only `StopCoroutine` in the menu ends this loop.
        while(true)
        {
            yield return new WaitForSeconds(0.25f);
            attackButton.onClick.Invoke();
        }
    }

    /// <summary>
    /// Stacks buttons down from a 10 px margin with 10 px gaps. For example, index 2 with height 40
    /// gives y = 30 + 80 = 110.
    /// </summary>
    private Rect CalcRect(int index, float width, float height)
    {
        return new Rect(10, (10 * (index + 1)) + (height * index), width, height);
    }

    private void OnOpenDebugButtons()
    {
        // Integer division, so for a width of 1080 this gives 270.
        var width = Screen.width / 4;
        var height = Screen.height / 16;
        var index = 0;
        if (GUI.Button(CalcRect(index, width, height), "Close Debug Buttons"))
        {
            openDebugButtons = false;
        }

        ++index;
        if (GUI.Button(CalcRect(index, width, height), "Double SP"))
        {
            FindObjectOfType<BattleSceneManager>().SoulPoint.Value *= 2;
        }

        ++index;
        if (GUI.Button(CalcRect(index, width, height), "Added EXP"))
        {
            FindObjectOfType<BattleSceneManager>().Exp.Value += 10000;
        }

        ++index;
        if (GUI.Button(CalcRect(index, width, height), "Upfloor"))
        {
            StartCoroutine(FindObjectOfType<BattleSceneManager>().UpfloorCoroutine());
        }

        ++index;
        if (autoAttackCoroutine == null)
        {
            if (GUI.Button(CalcRect(index, width, height), "AutoAttack to ON"))
            {
                autoAttackCoroutine = StartCoroutine(AutoAttackCoroutine());
                attackAuto = true;
            }
        }
        else
        {
            if (GUI.Button(CalcRect(index, width, height), "AutoAttack to OFF"))
            {
                StopCoroutine(autoAttackCoroutine);
                autoAttackCoroutine = null;
                attackAuto = false;
            }
        }

        ++index;
        if(GUI.Button(CalcRect(index, width, height), "RESET ALL"))
        {
            // Clears all saved preferences and reloads the "main" scene.
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene("main");
        }
    }

    void OnGUI()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }

        if(openDebugButtons)
        {
            OnOpenDebugButtons();
        }
        else
        {
            var width = Screen.width / 4;
            var height = Screen.height / 16;
            if (GUI.Button(new Rect(10, 10, width, height), "Open Debug Buttons"))
            {
                openDebugButtons = true;
            }
        }
    }
}
