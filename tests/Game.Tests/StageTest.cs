using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A test that plays inside a stage: the house is built and the stage entered as its scene starts.</summary>
public abstract class StageTest : GameTest
{
    protected static readonly GameServer Server = new GameServer();
    protected BaseGameManager Manager;
    protected TextWindow Text => TextWindow.Instance;

    protected StageTest()
    {
        Engine.HttpProxy = Server.Address;
        Server.Clear();
    }

    /// <summary>Loads the stage's scene and runs until its opening text is typed out.</summary>
    protected void Enter(int stage)
    {
        House.Register(stage);
        Engine.LoadScene(House.SceneName(stage));
        Manager = Object.FindObjectOfType<BaseGameManager>();
        RunUntil(() => Text.IsActive && Text.TextLabel.Length > 0, what: "the opening text");
    }

    /// <summary>Calls the stage manager's method by name, as a scene's EventDelegate does.</summary>
    protected void Do(string method, params object[] args) => Make.Call(Manager, method, args).Execute();

    /// <summary>Runs until the button can be tapped, then taps it.</summary>
    protected static void Press(string name) => RunUntil(() => Engine.Click(FindObject(name)), what: name + " to be tappable");

    /// <summary>Opens the menu with the tool bar's button and waits for its buttons to take taps.</summary>
    protected static void OpenMenu()
    {
        Press("Menu");
        RunUntil(() => FindObject("Report").GetComponent<Collider2D>().enabled, what: "the menu's buttons");
    }

    protected static GameObject Stage(string name) => StageGroup.GetStageObject(name);
    protected static GameObject Up(string name) => UpScreenGroup.GetUpObject(name);

    protected static System.Collections.Generic.IEnumerable<ItemBox> Boxes =>
        Engine.Objects.Select(g => g.GetComponent<ItemBox>()).Where(b => b != null);

    protected static bool Has(string item) => Boxes.Any(b => b.IsItem && b.ItemName == item);

    /// <summary>A tap on the box holding the item, which selects it.</summary>
    protected static void Select(string item)
    {
        var box = Boxes.First(b => b.IsItem && b.ItemName == item);
        if (!box.IsActiveFrame) box.OnItem();
        Assert.True(Session.GetBoolean(item));
    }

    /// <summary>Closes the close-ups on screen with their close button, one level a tap.</summary>
    protected void CloseUps()
    {
        for (int i = 0; i < 5 && UpScreenGroup.Instance.IsUp; i++)
        {
            Text.UpClose();
            Engine.Step(2);
        }
        Assert.False(UpScreenGroup.Instance.IsUp);
    }

    /// <summary>The stage's closing texts, one a text, then its applause line and the clear screen.</summary>
    protected void Clears(int stage, params string[] closing)
    {
        foreach (var text in closing) Assert.Equal(text, string.Join("|", ReadAll()));
        Assert.Equal("おめでとう！ステージ" + stage + "クリアだよ。", string.Join("|", ReadAll()));
        AssertCleared(stage);
    }

    /// <summary>Waits for the clear screen, then checks the unlock and the clear log on the server.</summary>
    protected void AssertCleared(int stage)
    {
        RunUntil(() => StageClear.Instance.IsActive, what: "the clear screen");
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + (stage + 1) + "_解放"));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ" + stage + "_クリア"));
        Assert.NotNull(Server.WaitFor(r => r.Form.TryGetValue("clearstage", out var n) && n == stage.ToString()));
    }

    /// <summary>The text on screen, once typed out and waiting for a tap.</summary>
    protected string Shown()
    {
        RunUntil(() => Text.IsActive, what: "a text");
        string last = null;
        int still = 0;
        // A text without a close button ends on its last line, which then stays still.
        RunUntil(() => Text.IsSendButtonActive || Text.IsCloseButtonActive || !Text.IsActive ||
                       (still = Text.TextLabel == last ? still + 1 : 0) > 5 | (last = Text.TextLabel) == null,
            what: "the line to be typed out");
        return Text.TextLabel;
    }

    /// <summary>Reads the lines of the text on screen, tapping on after each, and closes it.</summary>
    protected string[] ReadAll()
    {
        var lines = new System.Collections.Generic.List<string>();
        while (true)
        {
            lines.Add(Shown());
            if (!Text.IsSendButtonActive) break;
            Text.OnNextText();
            Engine.Step(2);
        }
        if (Text.IsCloseButtonActive) Text.OnTextWindowClose();
        Engine.Step(3);
        return lines.ToArray();
    }
}
