/*
 * Drives the game from text commands. RunAll reads lines and passes each to Run, which parses the
 * words and calls one input helper. Every helper changes the simulated pointer, key or UI state
 * and then advances frames through EngineHost at a fixed 1/60 second step. Clicks go straight to
 * the target's pointer handlers, while drags and keys use EngineHost's simulated mouse and
 * keyboard. Frames stops once EngineHost reports a quit, and after that RunAll reads no more
 * lines.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The player's part: runs the frames (60 a second) and hands on the input commands, one a line:
// click NAME, drag X1 Y1 X2 Y2, key NAME, wait SECONDS, show.
public class Host
{
    const float FrameTime = 1f / 60f;
    readonly TextWriter output;

    public Host(TextWriter output)
    {
        this.output = output;
    }

    public void RunAll(TextReader input)
    {
        string line;
        // The quit check comes before ReadLine, so once the game quits no further line is taken
        // from the input.
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            EngineHost.RunFrame(FrameTime);
        }
    }

    public void Run(string line)
    {
        // Splitting on a null separator array breaks on any whitespace, and empty entries are
        // dropped, so runs of spaces or tabs count as one gap. Blank lines and lines starting with
        // # do nothing.
        string[] words = line.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;

        // Every word after the command is parsed with the invariant culture, so 1.5 is read the
        // same on any locale. numeric turns false if any one word fails, and only drag and wait
        // check it.
        float[] numbers = new float[words.Length - 1];
        bool numeric = true;
        for (int i = 1; i < words.Length; i++)
        {
            numeric &= float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]);
        }

        // A command with the wrong word count or a non-number where one is needed, such as click
        // with no name or wait soon, matches no case and falls through to the error line.
        switch (words[0])
        {
            case "click" when words.Length == 2:
                Click(words[1]);
                return;
            case "drag" when words.Length == 5 && numeric:
                Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]));
                return;
            case "key" when words.Length == 2:
                Key(words[1]);
                return;
            case "wait" when words.Length == 2 && numeric:
                // Seconds become whole frames: wait 0.5 gives 30 frames, wait 0.01 rounds 0.6 up
                // to 1 frame, and a zero or negative wait runs none.
                Frames(Mathf.RoundToInt(numbers[0] * 60f));
                return;
            case "show" when words.Length == 1:
                Show();
                return;
        }
        output.WriteLine("error: unknown command: " + line.Trim() +
            " (click NAME, drag X1 Y1 X2 Y2, key NAME, wait SECONDS, show)");
    }

    // Pointer down, up and click on the active button or toggle of that name (the topmost, latest made, first).
    void Click(string name)
    {
        Selectable target = null;
        // FindObjectsOfType returns only active objects, and the loop keeps overwriting target, so
        // the last match in the returned order is the one clicked.
        foreach (Selectable s in Object.FindObjectsOfType<Selectable>())
        {
            if ((s is Button || s is Toggle) && s.name == name) target = s;
        }
        if (target == null)
        {
            output.WriteLine("error: no active button or toggle named " + name);
            return;
        }

        PointerEventData data = new PointerEventData(EventSystem.current);
        // The target's own position serves as the pointer's screen point, because the scenes place
        // UI objects in screen pixels.
        data.position = target.transform.position;
        data.pressPosition = data.position;
        data.pointerPress = target.gameObject;
        // Handlers are called directly on each enabled component of the target, in the order down,
        // up, click, with no raycast, so nothing lying on top of the target intercepts it.
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            if (b is IPointerDownHandler h && b.isActiveAndEnabled) h.OnPointerDown(data);
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            if (b is IPointerUpHandler h && b.isActiveAndEnabled) h.OnPointerUp(data);
        foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            if (b is IPointerClickHandler h && b.isActiveAndEnabled) h.OnPointerClick(data);
        // One frame lets whatever the click set off run an update before the next command.
        Frames(1);
    }

    // Press at one screen point, move to the other over 6 frames, release.
    void Drag(Vector2 from, Vector2 to)
    {
        EngineHost.SetMouse(from);
        EngineHost.SetMouseButton(0, true);
        // The press gets a frame of its own before any movement, so the game sees the button go
        // down at the start point.
        Frames(1);
        for (int i = 1; i <= 6; i++)
        {
            // Each step covers a sixth of the way: dragging from (0, 0) to (60, 0) visits x = 10,
            // 20, 30, 40, 50 and 60, one frame each.
            EngineHost.SetMouse(Vector2.Lerp(from, to, i / 6f));
            Frames(1);
        }
        EngineHost.SetMouseButton(0, false);
        // Two frames follow the release, so a whole drag takes 9 frames.
        Frames(2);
    }

    void Key(string name)
    {
        KeyCode key;
        // The name is matched against KeyCode ignoring case, so escape and Escape both give
        // KeyCode.Escape.
        if (!System.Enum.TryParse(name, true, out key))
        {
            output.WriteLine("error: unknown key " + name);
            return;
        }
        // The key is down for one frame and then up for one frame before the next command runs.
        EngineHost.SetKey(key, true);
        Frames(1);
        EngineHost.SetKey(key, false);
        Frames(1);
    }

    // The scene's name, then each active text and button (screen pixels) and sprite (world units).
    void Show()
    {
        output.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            if (text.GetComponentInParent<Canvas>() == null) continue;   // hp texts show with their bricks
            output.WriteLine("  text " + text.name + " \"" + text.text.Replace("\n", "\\n") + "\" " + At(text.transform.position));
        }
        foreach (Image image in Object.FindObjectsOfType<Image>())
        {
            // Images that sit on a Selectable are skipped here and listed in the next loop as
            // buttons or toggles.
            if (image.sprite != null && image.GetComponent<Selectable>() == null)
                output.WriteLine("  image " + image.name + " " + image.sprite.name + " " + At(image.transform.position));
        }
        foreach (Selectable s in Object.FindObjectsOfType<Selectable>())
        {
            Image image = s.GetComponent<Image>();
            // The sprite is printed only when its name differs from the object's name. Btn in
            // Scenes names each button's sprite after the button, so only replaced sprites, such
            // as rec_start on Record, show up.
            string sprite = image != null && image.sprite != null && image.sprite.name != s.name ? " " + image.sprite.name : "";
            string state = s is Toggle toggle ? (toggle.isOn ? " on" : " off") : "";
            output.WriteLine("  " + (s is Toggle ? "toggle " : "button ") + s.name + sprite + state +
                (s.interactable ? "" : " (off)") + " " + At(s.transform.position));
        }
        foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>())
        {
            // A brick's hp Text is a child with no Canvas above it, which the text loop skipped,
            // so it is printed here beside its sprite.
            Text hp = r.GetComponentInChildren<Text>();
            output.WriteLine("  sprite " + r.name + " " + (r.sprite != null ? r.sprite.name : "-") + " " + At(r.transform.position) +
                (hp != null ? " hp " + hp.text : ""));
        }
    }

    static string At(Vector3 p)
    {
        // At most one decimal is kept, so (12.34, -5) prints as (12.3, -5).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", p.x, p.y);
    }
}
