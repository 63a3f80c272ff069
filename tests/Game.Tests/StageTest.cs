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

    /// <summary>The text on screen, once typed out and waiting for a tap.</summary>
    protected string Shown()
    {
        RunUntil(() => Text.IsSendButtonActive || Text.IsCloseButtonActive || !Text.IsActive, what: "the line to be typed out");
        return Text.TextLabel;
    }

    /// <summary>Reads the lines of the text on screen, tapping on after each, and closes it.</summary>
    protected string[] ReadAll()
    {
        var lines = new System.Collections.Generic.List<string>();
        while (true)
        {
            lines.Add(Shown());
            if (Text.IsCloseButtonActive || !Text.IsActive) break;
            Text.OnNextText();
            Engine.Step(2);
        }
        if (Text.IsCloseButtonActive) Text.OnTextWindowClose();
        Engine.Step(3);
        return lines.ToArray();
    }
}
