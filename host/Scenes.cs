/*
 * Builds the Title and StageSelect scenes in code with Make's helpers, each as a root holding its
 * script, then hands objects to that script through Engine.Set with field paths, dotted for nested
 * fields and indexed for list items. Objects the script shows later start inactive, and each
 * button names the script method it calls. Names carry meaning: Program prints objects whose names
 * hold Window, Page, Package or Banner, and reads a stage's Clear child.
 */
using System.Collections.Generic;
using StageSelect;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Make;

/// <summary>
/// What the Title and StageSelect scenes hold: the objects that their scripts' fields name, wired as the
/// scenes wire them. The opening lines are the Title scene's own text.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each inner array becomes the text list of one opening.data entry, in the same order.
    /// </summary>
    public static readonly string[][] Opening =
    {
        new[] { "メールが一通届いています。", "差出人の名前はありません。;;本文には洋館の住所だけが書かれています。" },
        new[] { "ここが手紙にあった洋館か。", "扉が開いている。;;中に入ってみよう。" },
    };

    /// <summary>The fader that every scene uses; the Title scene brings it, and it stays from then on.</summary>
    public static CameraFade CameraFade()
    {
        var fade = Obj<CameraFade>("CameraFade");
        var body = Obj("body", fade.gameObject, false);
        body.AddComponent<ScreenOverlay>();
        Obj<TextMesh>("LoadingText", body, false);
        return fade;
    }

    public static void Title()
    {
        // StageSelect builds no fader, so it relies on the one made here.
        CameraFade();
        var root = Obj<UIRoot>("TitleRoot").gameObject;
        var title = root.AddComponent<TitleManager>();

        var package = Obj<ActPackage>("ActPackage", root, false);
        Button("CloseButton", package.gameObject, title, "OnActPackageClose");
        var escape = Obj<AdEscapeBaner>("EscapeBanner", root, false);
        var osusume = Obj("Osusume", root, false);

        var buttons = Obj<TweenAlpha>("TitleButtons", root);
        // Disabled so it waits for the script to play it; while any tweener is enabled, Program's
        // Settle keeps stepping frames.
        buttons.from = 1; buttons.to = 0; buttons.enabled = false;
        Button("StartButton", buttons.gameObject, title, "OnStart");
        Button("SelectButton", buttons.gameObject, title, "OnSelect");
        Button("MoreAppButton", buttons.gameObject, title, "OnMoreApp");

        var logo = Obj<TweenAlpha>("TitleLogo", root);
        logo.from = 1; logo.to = 0; logo.enabled = false;
        // The callback is looked up by method name on the title script when the fade ends.
        logo.onFinished.Add(Call(title, "TitleLogoTweenFinish"));
        var cube = Obj<TweenAlpha>("Cube", root);
        cube.from = 0; cube.to = 1; cube.enabled = false;
        cube.onFinished.Add(Call(title, "OpeningEffectTweenFinish"));
        var obj3d = Obj("Obj3D", root);
        var effect = Obj<TweenPosition>("Effect", obj3d);
        effect.to = new Vector3(0, 200, 0); effect.enabled = false;

        var body = Obj("Opening", root, false);
        // Page1 holds the system window, Page2 the entry button and Page3 the text window.
        var pages = new List<GameObject> { Obj("Page1", body, false), Obj("Page2", body, false), Obj("Page3", body, false) };
        Button("EntryButton", pages[1], title, "OnEntry");
        var mail = Obj("MailEffect", body, false);

        Engine.Set(title, "actpackage", package);
        Engine.Set(title, "escape", escape);
        Engine.Set(title, "osusume", osusume);
        Engine.Set(title, "button", buttons);
        Engine.Set(title, "opening.body", body);
        Engine.Set(title, "opening.pages", pages);
        Engine.Set(title, "opening.obj3dbody", obj3d);
        Engine.Set(title, "opening.obj3deffect", effect);
        Engine.Set(title, "opening.titlelogo", logo);
        Engine.Set(title, "opening.cube", cube);
        Engine.Set(title, "opening.maileffect", mail);
        // For i = 1 the path is opening.data[1].text; each array is copied into a new list.
        for (int i = 0; i < Opening.Length; i++)
            Engine.Set(title, "opening.data[" + i + "].text", new List<string>(Opening[i]));
        Window(title, "systemwindow", "SystemWindow", pages[0]);
        Window(title, "textwindow", "TextWindow", pages[2]);
    }

    /// <summary>A dialogue window of the title: a tap on it sends the text on.</summary>
    static void Window(TitleManager title, string field, string name, GameObject page)
    {
        // The whole window is the tap target for TextSend; because its name holds Window, Program
        // finds and prints the dialogue of the label under it.
        var window = Button(name, page, title, "TextSend");
        Engine.Set(title, field + ".body", window);
        Engine.Set(title, field + ".label", Label("Label", window));
        Engine.Set(title, field + ".closebutton", Obj("CloseButton", window, false));
    }

    public static void StageSelect()
    {
        var root = Obj<UIRoot>("StageSelectRoot").gameObject;
        // Qualified with global:: because the namespace, this method and the class all share the
        // name StageSelect.
        var select = root.AddComponent<global::StageSelect.StageSelect>();
        var grid = Obj<UIGrid>("Stages", root);
        var secret = Obj("Secret", root);
        Engine.Set(select, "stage", grid);
        // Only stage 1 sits in the grid; stages 21 to 25 go under Secret and are not set on any
        // field.
        Engine.Set(select, "stage01", StageButton(1, grid.gameObject));
        Engine.Set(select, "secret", secret);
        for (int n = 21; n <= 25; n++) StageButton(n, secret);
        Button("TitleButton", root, select, "OnTitle");
    }

    static SceneLabel StageButton(int number, GameObject parent)
    {
        // d2 pads to two digits: 1 gives Stage01, 21 gives Stage21.
        var go = Obj("Stage" + number.ToString("d2"), parent);
        go.AddComponent<BoxCollider2D>();
        var label = go.AddComponent<SceneLabel>();
        go.AddComponent<UIButton>().onClick.Add(Call(label, "OnScene"));
        Engine.Set(label, "number_label", Label("Number", go));
        // Keep the name Clear: Program finds this child by it to print whether the stage is
        // cleared.
        Engine.Set(label, "clear", Obj("Clear", go, false));
        Engine.Set(label, "bgcolor", new List<Color> { Color.white, new Color(1f, 0.8f, 0.4f) });
        Engine.Set(label, "bg", go.AddComponent<UI2DSprite>());
        return label;
    }
}
