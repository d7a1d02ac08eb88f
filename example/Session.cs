// The example's part of Unity at run time: loads the scene, runs the frame loop on simulated time,
// passes typed taps to the game and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Session
{
    public const float FrameTime = 0.05f;
    const float MaxSeconds = 300f;
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public readonly ZombieSlamGameView View;
    readonly TextWriter output;
    List<string> shown = new List<string>();

    public Session(TextWriter output, bool debug = false)
    {
        this.output = output;
        EngineLoop.Reset();
        View = Scene.Build(debug);
        EngineLoop.Load(View.gameObject);
        Settle();
    }

    public ZombieSlamGame Game { get { return View.Game; } }

    /// <summary>One line of input: the tap, then frames until nothing is left running, then the printout.</summary>
    public void Tap(string line)
    {
        output.WriteLine("> " + line);
        try
        {
            string refused = Dispatch(line.Trim());
            if (refused != null)
                output.WriteLine("  " + refused);
        }
        catch (Exception e)
        {
            output.WriteLine("  exception: " + e.GetType().Name + ": " + e.Message);
        }
        Settle();
    }

    /// <summary>At the end of input; Unity saves the preferences when the program quits.</summary>
    public void Quit()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// "Type Method" calls that method on the first active component of that type, as a button
    /// would (a common button's only when it shows and is enabled); one word taps the active card
    /// of that character or flips the active toggle of that name.
    /// </summary>
    string Dispatch(string line)
    {
        if (UICamera.ignoreAllEvents)
            return "ignored: input is blocked";
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var active = View.GetComponentsInChildren<MonoBehaviour>(false);
        if (words.Length == 2)
            foreach (var target in active.Where(b => IsA(b.GetType(), words[0])))
            {
                var method = Find(target.GetType(), t => t.GetMethod(words[1], Members, null, Type.EmptyTypes, null));
                if (method == null)
                    continue;
                var button = ButtonFor(target, words[1]);
                if (button != null && !(button.activeInHierarchy && (button.GetComponent<UIButton>() == null || button.GetComponent<UIButton>().isEnabled)))
                    return "ignored: " + button.name + " is hidden or disabled";
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return null;
            }
        if (words.Length == 1)
        {
            var card = active.OfType<CharacterView>().FirstOrDefault(v => v.characterType.ToString() == words[0]);
            if (card != null)
            {
                EventDelegate.Execute(card.GetComponent<UIEventTrigger>().onClick);
                return null;
            }
            var toggle = active.OfType<UIToggle>().FirstOrDefault(t => t.name == words[0]);
            if (toggle != null)
            {
                toggle.value = !toggle.value;
                EventDelegate.Execute(toggle.onChange);
                return null;
            }
        }
        return "nothing active takes \"" + line + "\"";
    }

    /// <summary>The button or group that a field names for the method (quitButton for QuitButtonPressed).</summary>
    static GameObject ButtonFor(MonoBehaviour target, string method)
    {
        for (var type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (var f in type.GetFields(Members))
            {
                string stem = f.Name.EndsWith("Button") ? f.Name.Substring(0, f.Name.Length - 6)
                    : f.Name.EndsWith("Group") ? f.Name.Substring(0, f.Name.Length - 5) : f.Name;
                if (!method.Equals(stem + "Pressed", StringComparison.OrdinalIgnoreCase) && !method.Equals(stem + "ButtonPressed", StringComparison.OrdinalIgnoreCase))
                    continue;
                var value = f.GetValue(target);
                if (value is GameObject go)
                    return go;
                if (value is Component c)
                    return c.gameObject;
            }
        return null;
    }

    static bool IsA(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
            if (type.Name == name)
                return true;
        return false;
    }

    static T Find<T>(Type type, Func<Type, T> lookup) where T : class
    {
        for (; type != null; type = type.BaseType)
            if (lookup(type) is T found)
                return found;
        return null;
    }

    /// <summary>
    /// Runs frames until nothing is left running (at least a few, at most MaxSeconds), printing
    /// what was played or sent and what showed only for a while, then what shows at the end.
    /// </summary>
    void Settle()
    {
        var events = new List<(float time, string what, bool sight)>();
        float start = Time.time;
        int frames = 0;
        while (true)
        {
            float at = Time.time - start;
            events.AddRange(EngineLoop.TakeRecords().Select(r => (at, r, false)));
            var now = Visible();
            events.AddRange(now.Except(shown).Select(s => (at, s, true)));
            shown = now;
            if ((frames >= 3 && !EngineLoop.Busy) || at >= MaxSeconds)
                break;
            EngineLoop.RunFrame(FrameTime);
            frames++;
        }
        var before = shown;

        foreach (var e in events.Where(e => !e.sight || !before.Contains(e.what)))
            output.WriteLine("  {0,6:0.00}s {1}{2}", e.time, e.sight ? "saw " : "", e.what);
        var common = View.common;
        var title = common.GetComponentsInChildren<UILabel>(false).FirstOrDefault(l => l.name == "screenTitleLabel");
        var buttons = new[] { common.menuButton, common.backButton, common.forwardButton, common.handButton }
            .Where(b => b.gameObject.activeInHierarchy).ToList();
        output.WriteLine("  screen: {0}; overlay: {1}", Name(View.CurrentScreen()), Name(View.CurrentOverlay()));
        output.WriteLine("  title: {0}; buttons: {1}; disabled: {2}",
            title == null ? "none" : "\"" + title.text + "\"",
            buttons.Count == 0 ? "none" : string.Join(" ", buttons.Select(b => b.name.Replace("Button", ""))),
            buttons.All(b => b.isEnabled) ? "none" : string.Join(" ", buttons.Where(b => !b.isEnabled).Select(b => b.name.Replace("Button", ""))));
        foreach (var sight in before)
            output.WriteLine("  " + sight);
    }

    static string Name(NormalScreen screen) { return screen == null ? "none" : screen.name; }

    /// <summary>Labels with text, sprites and pictures that show under the active screen and overlay.</summary>
    public List<string> Visible()
    {
        var sights = new List<string>();
        foreach (var screen in new NormalScreen[] { View.CurrentScreen(), View.CurrentOverlay() })
            if (screen != null)
                Collect(screen.transform, 1f, screen.name, sights);
        return sights;
    }

    static void Collect(Transform t, float alpha, string where, List<string> sights)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        var rect = t.GetComponent<UIRect>();
        alpha *= rect == null ? 1f : rect.alpha;
        if (rect is UIWidget widget && widget.enabled && alpha > 0.001f)
        {
            string colour = widget.color.r == 1 && widget.color.g == 1 && widget.color.b == 1 ? ""
                : string.Format(" #{0:X2}{1:X2}{2:X2}", (int)(widget.color.r * 255), (int)(widget.color.g * 255), (int)(widget.color.b * 255));
            if (widget is UILabel label && label.text.Length > 0)
                sights.Add(where + " label \"" + label.text.Replace("\n", "\\n") + "\"" + colour);
            else if (widget is UISprite sprite && sprite.spriteName.Length > 0)
                sights.Add(where + " sprite " + sprite.spriteName + colour);
            else if (widget is UITexture texture && texture.mainTexture != null)
                sights.Add(where + " picture " + (texture.mainTexture.name.Length > 0 ? texture.mainTexture.name
                    : texture.mainTexture is Texture2D drawn ? "drawn " + drawn.width + "x" + drawn.height : "unnamed"));
        }
        for (int i = 0; i < t.childCount; i++)
            Collect(t.GetChild(i), alpha, where, sights);
    }
}
