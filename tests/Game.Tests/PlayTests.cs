/*
 * Plays stages through taps, clicks and direct calls to the stage's handlers, then checks what the
 * player would see. That means which room is active, what the tool bar shows, which close-up is
 * open, what each item box holds and what text is typed. Bar, Items and Ups are short aliases for
 * shared singletons. At turns a stage object's name into its position for Engine.Tap. Several
 * tests set IsObjColl, or open a zoom or close-up, to confirm the stage's response while something
 * covers it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Line = TextData.Data.Content.Line;

/// <summary>Playing inside a stage: rooms, taps, zooms, close-ups, items and dialogue.</summary>
public class PlayTests : StageTest
{
    ToolBar Bar => UIManager.Instance.GetToolBar;
    ItemManager Items => ItemManager.Instance;
    UpScreenGroup Ups => UpScreenGroup.Instance;

    static Vector2 At(string name) => StageGroup.GetStageObject(name).transform.position;

    [Fact]
    public void TheArrowsWalkThroughTheRoomsAndTheStageHearsOfEachMove()
    {
        Enter(9);
        ReadAll();
        Assert.Equal("書斎", Bar.GetTop.StageLabel);
        // From the study, left leads to the guest room. There the left arrow hides, and a second
        // click finds nothing to press, so Click returns false.
        Engine.Click(FindObject("LeftMove"));
        Assert.True(StageGroup.GetStage("家", "応接室").activeSelf);
        Assert.False(StageGroup.GetStage("家", "書斎").activeSelf);
        Assert.Equal("応接室", Bar.GetTop.StageLabel);
        Assert.False(Bar.GetBottom.IsLeftArrowActive);
        Assert.False(Engine.Click(FindObject("LeftMove")));

        // Back in the study after the guest room, the stage plays its squeak.
        Engine.Click(FindObject("RightMove"));
        Assert.Equal("書斎", Bar.GetTop.StageLabel);
        Assert.True(Bar.GetBottom.IsLeftArrowActive);
        Assert.Equal(new[] { "今の音は何だろう。" }, ReadAll());

        // A looping bar goes from the first room round to the last.
        Engine.Set(Bar, "behaviortype", ToolBar.BehaviorType.Loop);
        Engine.Click(FindObject("LeftMove"));
        Engine.Click(FindObject("LeftMove"));
        Assert.Equal("展望台", Bar.GetTop.StageLabel);
        Assert.Equal("家の展望台", StageGroup.Instance.Location);
        Assert.Equal(House.Rooms.Length - 1, Bar.EventGroupID);
    }

    [Fact]
    public void ATouchOnARoomObjectRunsItsHandlerUnlessTapsAreBlocked()
    {
        Enter(2);
        // Before the opening text is read, a door tap gives no push sound and the stage's own text
        // is shown instead.
        Engine.Tap(At("ドア"));
        Assert.DoesNotContain(Engine.Log, l => l == "Sound: push");
        Assert.True(Text.IsActive && Text.TextLabel.StartsWith("二問目"));
        ReadAll();

        Engine.Tap(At("ドア"));
        Assert.Equal(new[] { "扉は固く閉ざされている。" }, ReadAll());

        // With IsObjColl set, the same tap shows no text even after three frames. The flag is
        // cleared again before the zoom tap.
        StageGroup.Instance.IsObjColl = true;
        Engine.Tap(At("ドア"));
        Engine.Step(3);
        Assert.False(Text.IsActive);
        StageGroup.Instance.IsObjColl = false;

        // A zoom hides the bottom bar and sets the zoom screen's collision flag. One frame is run
        // before the close click, and closing brings the bar back.
        Engine.Tap(At("上のズーム"));
        Assert.True(FindObject("応接室の上ズーム").activeSelf);
        Assert.True(Manager.GetZoomScreen.IsColl);
        Assert.False(Bar.GetBottom.IsActive);
        Engine.Step();
        Assert.True(Engine.Click(FindObject("ZoomClose")));
        Assert.False(FindObject("応接室の上ズーム").activeSelf);
        Assert.True(Bar.GetBottom.IsActive);
    }

    [Fact]
    public void CloseUpsStackAndCloseOneLevelAtATime()
    {
        Enter(2);
        ReadAll();
        // Opening a close-up shows the close-up bottom banner, and after one frame the text's
        // up-close control is active.
        Ups.OnUpScreen("GuestRoomWallClock");
        var wallclock = UpScreenGroup.GetUpScreenObj("GuestRoomWallClock");
        Assert.True(wallclock.activeSelf && Ups.IsUpScreen);
        Assert.Contains("アップ画面下段バナー", Ads.Banners);
        Engine.Step();
        Assert.True(Text.IsUpCloseActive);

        // A press on the gear of stage 2's wall clock opens the clock face over it.
        Assert.True(Engine.Click(UpScreenGroup.GetUpObject("アップ時計ギア閉じた")));
        // The new close-up hides the wall clock rather than closing it, so the first UpClose
        // returns to it.
        Assert.Equal("UpGuestRoomClock", Ups.NowUpScreenName);
        Assert.False(wallclock.activeSelf);

        Engine.Step();
        Engine.Click(FindObject("UpClose"));
        Assert.Equal("UpGuestRoomWallClock", Ups.NowUpScreenName);
        Assert.True(wallclock.activeSelf);
        Engine.Step();
        // The second UpClose closes the last level: IsUp clears, IsObjColl is released and the
        // bottom bar returns.
        Engine.Click(FindObject("UpClose"));
        Assert.False(wallclock.activeSelf);
        Assert.False(Ups.IsUp);
        Assert.False(StageGroup.Instance.IsObjColl);
        Assert.True(Bar.GetBottom.IsActive);

        // A close-up named for a zoom stays shown beneath the next one.
        Ups.OnUpScreen("GuestRoomWallClockZoom");
        Ups.OnUpScreen("GuestRoomClock");
        Assert.True(UpScreenGroup.GetUpScreenObj("GuestRoomWallClockZoom").activeSelf);
    }

    /// <summary>
    /// Collects every ItemBox in the scene and sorts them by grandparent name plus own name, so an
    /// index names the same box across calls.
    /// </summary>
    ItemBox Box(int index) => Engine.Objects.Select(g => g.GetComponent<ItemBox>()).Where(b => b != null).OrderBy(b => b.transform.parent.parent.name + b.name).ElementAt(index);

    [Fact]
    public void ItemsFillTheFirstFreeBoxAreSelectedAndOpenedAndRepackWhenUsed()
    {
        Enter(1);
        // The item picked up later lands in box 0 and the earlier one in box 1. Box 2 still shows
        // the empty-box sprite, and the count is two.
        Items.OnItemGet("item(clockkey)", "WallClockKey");
        Items.OnItemGet("item(parts)", "ShelfParts");
        Assert.Equal("item(parts)", Box(0).ItemName);
        Assert.Equal("item(clockkey)", Box(1).ItemName);
        Assert.Equal("UI(アイテムボックス・オフ)", Box(2).ItemName);
        Assert.Equal(2, Items.ItemCount);

        // Selecting a box frames it and sets its item's session flag; selecting another clears
        // both on the first. Selecting the already selected box opens its item's close-up.
        Box(0).OnItem();
        Assert.True(Box(0).IsActiveFrame);
        Assert.True(Session.GetBoolean("item(parts)"));
        Box(1).OnItem();
        Assert.False(Box(0).IsActiveFrame);
        Assert.False(Session.GetBoolean("item(parts)"));
        Assert.True(Session.GetBoolean("item(clockkey)"));
        Box(1).OnItem();
        Assert.Equal("UpWallClockKey", Ups.NowUpScreenName);
        Ups.AllUpScreenClose();

        // With the parts selected, the drawer handler uses them. The drawer shows, the key moves
        // up into box 0 and box 1 is left empty.
        Box(0).OnItem();
        var drawer = StageGroup.GetStageObject("棚_左の引き出しの取手");
        Manager.OnGuestRoomShelfLeftDrawer(drawer, drawer);
        Assert.Equal("item(clockkey)", Box(0).ItemName);
        Assert.False(Box(1).IsItem);
        Assert.True(drawer.activeSelf);
    }

    [Fact]
    public void TheItemButtonOpensTheTrayAndItsArrowsPageIt()
    {
        Enter(2);
        ReadAll();
        Assert.True(Engine.Click(FindObject("Item")));
        // The boxes fade in before the arrows appear. The first arrow shows its off sprite and the
        // second its on sprite.
        RunUntil(() => Box(0).GetComponent<UISprite>().alpha == 1, what: "the boxes to fade in");
        RunUntil(() => FindObject("ItemArrows").activeSelf, what: "the tray's arrows");
        Assert.True(FindObject("ItemClose").activeSelf);
        var arrows = FindObject("ItemArrows").GetComponentsInChildren<UISprite>();
        Assert.Equal(new[] { "btn(item_arrow_off)", "btn(item_arrow_on)" }, arrows.Select(a => a.spriteName));

        // One right click centres Page2 and lights both arrows. A second reaches Page3, where the
        // right arrow's collider is disabled.
        Engine.Click(FindObject("RightArrow"));
        Assert.Equal("Page2", FindObject("ItemGroup").GetComponent<UICenterOnChild>().centeredObject.name);
        Assert.Equal(new[] { "btn(item_arrow_on)", "btn(item_arrow_on)" }, arrows.Select(a => a.spriteName));
        Engine.Click(FindObject("RightArrow"));
        Assert.False(FindObject("RightArrow").GetComponent<Collider2D>().enabled);
        Assert.Equal("Page3", FindObject("ItemGroup").GetComponent<UICenterOnChild>().centeredObject.name);

        Engine.Step(30);
        // After thirty frames, a press on the tray button hides the arrows at once; the boxes then
        // fade out and lose their colliders.
        Assert.True(Engine.Click(FindObject("Item")));
        Assert.False(FindObject("ItemArrows").activeSelf);
        RunUntil(() => !Box(0).gameObject.activeSelf, what: "the boxes to fade out");
        Assert.False(Box(0).GetComponent<Collider2D>().enabled);

        // Closed, the bar's buttons take taps again; closed by the menu's own button, it leaves no
        // menu to open when the tray opens next.
        RunUntil(() => FindObject("Buttons").GetComponent<Collider2D>().enabled, what: "the bar's buttons");
        OpenMenu();
        Press("Menu");
        Press("MenuClose");
        RunUntil(() => !FindObject("MenuBody").activeSelf, what: "the menu to close");
        Engine.Run(1);
        Press("Item");
        RunUntil(() => FindObject("ItemArrows").activeSelf, what: "the tray's arrows");
        Assert.False(FindObject("MenuBody").activeSelf);
    }

    [Fact]
    public void DialogueTypesEachLineInItsSpeakersWindowAndRunsTheLinesHooks()
    {
        Enter(2);
        ReadAll();
        var seen = new List<string>();
        // The first line carries start and end hooks, and the second line's click hook is an
        // iterator.
        var lines = new List<Line>
        {
            new Line("幹事", "0", "0", "0", "一行目です。") { LinestartAction = () => seen.Add("start"), LineendAction = () => seen.Add("end") },
            new Line("自分", "0", "0", "0", "二行目です。") { ClickEvent = Clicked },
        };
        IEnumerator Clicked() { seen.Add("click"); yield return null; }
        // On the first frame, with 0.02 as the typing interval, only the first character is shown.
        // The start hook has run, and the first speaker's window is open.
        Text.StartCoroutine(Text.TextSend(lines, 0.02f));
        Assert.Equal("一", Text.TextLabel);
        Assert.Equal(new[] { "start" }, seen);
        Assert.True(FindObject("KanjiWindow").activeSelf);
        // A tap on the frame while typing completes the line, and after one step the end hook has
        // run.
        Text.OnTextWindowFrame();
        Engine.Step();
        Assert.Equal("一行目です。", Text.TextLabel);
        Assert.Equal(new[] { "start", "end" }, seen);

        // ReadAll taps through the second line, which runs its click hook. The first speaker's
        // window is hidden once the lines are done.
        Assert.Equal("二行目です。", ReadAll().Last());
        Assert.Equal(new[] { "start", "end", "click" }, seen);
        Assert.False(FindObject("KanjiWindow").activeSelf);

        // A new text stops the one running.
        Manager.OnGuestRoomDoor();
        Engine.Step(3);
        // Called three frames into the door's text, the hat handler's text replaces it. Only the
        // hat's line is read, and nothing follows ten frames later.
        Manager.OnGuestRoomHat();
        Assert.Equal(new[] { "古びた帽子が掛かっている。" }, ReadAll());
        Engine.Step(10);
        Assert.False(Text.IsActive);

        // Closed while a line waits for its tap, the window stays closed.
        Text.StartCoroutine(Text.TextSend(lines, 0.02f));
        Engine.Step(10);
        // TextWindowClose(false) is called while a line waits; three more frames do not reopen the
        // window.
        Text.TextWindowClose(false);
        Engine.Step(3);
        Assert.False(Text.IsActive);
    }
}
