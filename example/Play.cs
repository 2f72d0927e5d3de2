using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Picturesque.Darkbringer;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the game scene and runs it from typed commands, one a line.
/// </summary>
public static class Play
{
    public const string Help = "commands: frames N | mouse X Y | down K | up K | click NAME | type NAME TEXT | slide NAME VALUE | show";

    /// <summary>Registers and loads the scene; Random is seeded so that a run repeats.</summary>
    public static void Start(bool editor, int seed = 1)
    {
        Host.Editor = editor;
        Host.Screen(1280, 720);
        UnityEngine.Random.InitState(seed);
        Host.RegisterScene(GameScene.Name, GameScene.Build);
        SceneManager.LoadScene(GameScene.Name);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        float Num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "frames":
                for (int i = 0; i < (int)Num(1); i++) Host.Frame();
                return "";
            case "mouse":
                Host.Mouse(Num(1), Num(2));
                return "";
            case "down":
            case "up":
                bool down = w[0] == "down";
                if (w[1] == "mouse0" || w[1] == "mouse1") Host.MouseButton(w[1][5] - '0', down);
                else if (Enum.TryParse(w[1], out KeyCode key)) Host.Key(key, down);
                else return "no key " + w[1];
                return "";
            case "click":
                return Host.Click(w[1]) ? "" : "nothing to click: " + w[1];
            case "type":
                return Host.Type(w[1], w.Length > 2 ? w[2] : "") ? "" : "nothing to type into: " + w[1];
            case "slide":
                return Host.Slide(w[1], Num(2)) ? "" : "nothing to slide: " + w[1];
            case "show":
                return Show();
            default:
                return Help;
        }
    }

    /// <summary>The screen as text: each active scene object with what it displays, then the mixers.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        foreach (GameObject g in Host.SceneObjects.Where(g => g.activeInHierarchy && g.transform.parent == null))
            Describe(g, 0, s);
        var options = UnityEngine.Object.FindObjectOfType<OptionsController>();
        foreach (var mixer in new[] { options.musicMixer, options.soundMixer })
            s.AppendLine($"{mixer.name}: MasterVol {(mixer.GetFloat("MasterVol", out float v) ? v.ToString(CultureInfo.InvariantCulture) : "unset")}");
        return s.ToString();
    }

    static void Describe(GameObject g, int depth, StringBuilder s)
    {
        Transform t = g.transform;
        s.Append(' ', depth * 2).Append($"{g.name} at {(Vector2)t.position} rot {t.rotation.eulerZ:F0} scale {(Vector2)t.localScale}");
        if (g.GetComponent<Text>() is Text text) s.Append($" text \"{text.text}\"");
        if (g.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI tmp) s.Append($" text \"{tmp.text}\" {tmp.color}");
        if (g.GetComponent<Image>() is Image image) s.Append($" fill {image.fillAmount:F2} {image.color}");
        if (g.GetComponent<Button>() is Button button && !button.interactable) s.Append(" disabled");
        if (g.GetComponent<Slider>() is Slider slider) s.Append($" value {slider.value.ToString(CultureInfo.InvariantCulture)}");
        if (g.GetComponent<Animator>() is Animator anim && anim.state != "") s.Append($" playing {anim.state}");
        if (g.GetComponent<LineRenderer>() is LineRenderer line && line.enabled)
            s.Append($" beam {(Vector2)line.GetPosition(0)} to {(Vector2)line.GetPosition(1)}");
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && !sprite.enabled) s.Append(" hidden");
        if (g.GetComponent<DarkbringerEffect>() is DarkbringerEffect effect)
            s.Append(effect.enabled ? " screen effect on" : " screen effect off");
        s.AppendLine();
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) Describe(t.GetChild(i).gameObject, depth + 1, s);
    }
}
