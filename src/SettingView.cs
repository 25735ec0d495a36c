/*
 * Settings panel showing build and code version labels, with a close button and a sound on/off
 * toggle. Awake wires both buttons and sets the sound label from the stored setting. The toggle
 * pushes the new state to the sound-effect and music managers and then saves it. Show and Hide
 * fade the CanvasGroup over half a second.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : MonoBehaviour
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button soundButton;

    [SerializeField]
    private Text buildVersionText;

    [SerializeField]
    private Text codeVersionText;

    private void Awake()
    {
        var manifest = CloudBuildManifest.Load();
        // With no manifest, the label reads "local build". Otherwise it shows the build target
        // name and number, such as "Android #42".
        this.buildVersionText.text = manifest == null ? "local build" :  string.Format("{0} #{1}", manifest.CloudBuildTargetName, manifest.BuildNumber);
        this.codeVersionText.text = Application.version;

        closeButton.onClick.AddListener(() =>
        {
            this.Hide();
        });

        var soundButtonTextView = soundButton.GetComponentInChildren<Text>();
        soundButtonTextView.text = ConfigUtility.IsEnableSound() ? "SOUND ON" : "SOUND OFF";
        soundButton.onClick.AddListener(OnClickSoundButton);
    }

    /// <summary>
    /// The new state is the inverse of the saved one, so the label, both managers and the stored
    /// setting all end up at that value.
    /// </summary>
    private void OnClickSoundButton()
    {
        var isEnable = ConfigUtility.IsEnableSound();
        var toChange = !isEnable;

        var soundButtonTextView = soundButton.GetComponentInChildren<Text>();
        soundButtonTextView.text = toChange ? "SOUND ON" : "SOUND OFF";

        // Both managers are looked up in the scene at each click and are not cached.
        FindObjectOfType<SeManager>().SetEnableAudioSources(toChange);
        FindObjectOfType<BgmManager>().SetEnableAudioSources(toChange);
        ConfigUtility.SetEnableSound(toChange);
    }

    public void Show()
    {
        StartCoroutine(ChangedVisibilityCoroutine(true));
    }

    public void Hide()
    {
        StartCoroutine(ChangedVisibilityCoroutine(false));
    }

    /// <summary>
    /// Interactivity changes before the fade, so a panel being hidden ignores clicks at once.
    /// </summary>
    private IEnumerator ChangedVisibilityCoroutine(bool visible)
    {
        var duration = 0.5f;

        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;

        yield return canvasGroup.DOFade(visible ? 1.0f : 0.0f, duration).WaitForCompletion();
    }
}
