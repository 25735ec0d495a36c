using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's side of the screen: the typed commands and what `look` shows.
/// </summary>
public static class Commands
{
    private static readonly string[] Covers = { "Cover", "FrontCover" };

    /// <summary>
    /// Resets the engine, registers the scenes and loads the first one.
    /// </summary>
    public static void Start(string scene, string dataPath)
    {
        Engine.Reset(dataPath);
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    /// <summary>
    /// Runs one command; null for quit.
    /// </summary>
    public static string Run(string line)
    {
        var parts = line.Split(' ', 2);
        var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "":
                return string.Empty;
            case "look":
                return Look();
            case "click":
                return Click(argument);
            case "gui":
                Engine.PressGui(argument);
                Engine.Step();
                return Engine.GuiLabels.Contains(argument) ? $"pressed '{argument}'" : $"no debug button '{argument}' on screen";
            case "tap":
                var xy = argument.Split(' ');
                Engine.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                Engine.Step();
                return $"tapped {argument}";
            case "wait":
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return $"waited {argument} s";
            case "pause":
            case "resume":
                Engine.Pause(parts[0] == "pause");
                return parts[0] == "pause" ? "paused" : "resumed";
            case "quit":
                PlayerPrefs.Save();
                return null;
            default:
                return $"unknown command '{parts[0]}'";
        }
    }

    /// <summary>
    /// Presses the button on the active object named NAME, or the button whose label reads NAME.
    /// </summary>
    public static string Click(string name)
    {
        var buttons = Engine.SceneObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Button>())
            .Where(b => b.name == name || Label(b) == name)
            .ToList();
        if (buttons.Count == 0)
        {
            return $"no button '{name}' on screen";
        }
        var button = buttons.FirstOrDefault(Pressable);
        if (button == null)
        {
            return Visible(buttons[0].gameObject) ? $"'{name}' cannot be pressed now" : $"'{name}' is not shown";
        }
        button.onClick.Invoke();
        return $"clicked '{name}'";
    }

    /// <summary>
    /// What the screen shows: texts, buttons, bars, monsters, the hero and the music.
    /// </summary>
    public static string Look()
    {
        var text = new StringBuilder();
        foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null))
        {
            Describe(root, text);
        }
        foreach (var source in Object.FindObjectsOfType<BgmManager>().SelectMany(b => b.GetComponentsInChildren<AudioSource>()).Where(s => s.isPlaying))
        {
            text.AppendLine($"music: {source.name} (volume {source.volume:0.0})");
        }
        if (Engine.GuiLabels.Count > 0)
        {
            text.AppendLine("debug menu: " + string.Join(" ", Engine.GuiLabels.Select(l => $"<{l}>")));
        }
        return text.ToString().TrimEnd();
    }

    private static void Describe(GameObject g, StringBuilder text)
    {
        if (!Visible(g))
        {
            return;
        }
        if (g.GetComponent<Monster>() is Monster monster)
        {
            var popUps = string.Join(" ", monster.GetComponentsInChildren<Text>().Where(t => t.color.a > 0.01f).Select(t => t.text));
            text.AppendLine($"monster {g.name} HP {monster.CurrentHp} at {Place(g)}{(popUps.Length > 0 ? " pop-ups: " + popUps : string.Empty)}");
            return;
        }
        if (g.GetComponent<Player>() is Player player)
        {
            var bar = player.GetComponentInChildren<AnimatingIndicator>();
            text.AppendLine($"hero HP {player.CurrentHp:0.#}/{bar.MaxValue:0} at {Place(g)}");
            return;
        }
        if (g.GetComponent<TapReaction>() != null)
        {
            text.AppendLine($"tap reaction at ({g.transform.position.x:0.0}, {g.transform.position.y:0.0}), size {g.transform.localScale.x:0.00}");
            return;
        }
        if (g.GetComponent<AnimatingIndicator>() is AnimatingIndicator indicator)
        {
            text.AppendLine($"bar {g.name}: {indicator.Value:0.##}/{indicator.MaxValue:0.##}");
            return;
        }
        if (g.GetComponent<Button>() is Button button)
        {
            var texts = button.GetComponentsInChildren<Text>().Where(t => t.text.Length > 0 && t.color.a > 0.01f).Select(t => t.text);
            var finger = button.GetComponentsInChildren<FingerView>().Any(f => f.GetComponent<Image>().enabled) ? " (finger)" : string.Empty;
            text.AppendLine($"button [{g.name}] \"{string.Join(" | ", texts)}\" {(Pressable(button) ? "pressable" : "not pressable")}{finger}");
            return;
        }
        if (g.GetComponent<FingerView>() is FingerView pointer && pointer.GetComponent<Image>().enabled)
        {
            text.AppendLine($"finger: {g.name}");
        }
        if (g.GetComponent<Text>() is Text label && label.text.Length > 0 && label.color.a > 0.01f)
        {
            text.AppendLine($"{g.name}: {label.text.Replace("\n", " / ")}");
        }
        if (Covers.Contains(g.name) && g.GetComponent<Image>().color.a > 0.99f)
        {
            text.AppendLine("(the screen is covered)");
        }
        foreach (Transform child in g.transform)
        {
            Describe(child.gameObject, text);
        }
    }

    private static string Place(GameObject g) => $"({g.transform.position.x:0.0}, {g.transform.position.z:0.0})";

    private static string Label(Button button) => button.GetComponentInChildren<Text>()?.text ?? string.Empty;

    private static bool Pressable(Button button) =>
        Visible(button.gameObject) && button.IsInteractable() && Groups(button.gameObject).All(c => c.blocksRaycasts);

    /// <summary>
    /// Active, not faded out by a CanvasGroup and not slid below the screen.
    /// </summary>
    private static bool Visible(GameObject g) =>
        g.activeInHierarchy && Groups(g).All(c => c.alpha > 0.01f) && !Parents(g).Any(t => t is RectTransform r && r.anchorMax.y < 0);

    private static IEnumerable<Transform> Parents(GameObject g)
    {
        for (var t = g.transform; t != null; t = t.parent)
        {
            yield return t;
        }
    }

    private static IEnumerable<CanvasGroup> Groups(GameObject g) => Parents(g).SelectMany(t => t.GetComponents<CanvasGroup>());
}
