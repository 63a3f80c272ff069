/*
 * Runs one escape-room stage in a house: Init looks up scene and close-up objects by name and
 * builds two rotation tweens on the music-box spring, IFade shows ads and starts the opening text,
 * and the overrides react to taps. The puzzles chain through Session flags. The bishop item, once
 * picked up, is used on the chess board to reveal the stairs. Viewing the hint behind the stairs
 * enables the catalog, and the catalog unlocks the teddy bear's spring. With the spring fitted,
 * the music box plays its tune. Separately, the piano is checked note by note against a fixed
 * answer, and the third stairs sound starts the clear sequence.
 */
using System.Linq;
using Game;
using UnityEngine;

public class GameManager13 : BaseGameManager
{
    #region 変数

    #region GameObject変数

    /// <summary>
    /// 階段
    /// </summary>
    private GameObject stairs;

    /// <summary>
    /// 階段裏
    /// </summary>
    private GameObject stairsback;

    /// <summary>
    /// アイテムビショップ
    /// </summary>
    private GameObject itembishop;

    /// <summary>
    /// オルゴール　ゼンマイ
    /// </summary>
    private GameObject spring;

    /// <summary>
    /// ビショップのリスト
    /// </summary>
    private System.Collections.Generic.List<GameObject> bishops = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// キーボードのリスト
    /// </summary>
    private System.Collections.Generic.List<GameObject> keybords = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// ゼンマイ
    /// </summary>
    private System.Collections.Generic.List<TweenRotation> tweensprings = new System.Collections.Generic.List<TweenRotation>();
    #endregion

    /// <summary>
    /// ピアノのアンサー
    /// </summary>
    private string answer = "ソソレシシ";

    /// <summary>
    /// ピアノ
    /// </summary>
    private string keybord;

    /// <summary>
    /// オルゴールのアニメーター
    /// </summary>
    private Animator musicbox;

    /// <summary>
    /// オルゴール　ゼンマイズーム
    /// </summary>
    private GameObject zoom_spring;

    /// <summary>
    /// スプリングイベント連打防止
    /// </summary>
    private int eventcount;

    /// <summary>
    /// 音を鳴らドカウント
    /// </summary>
    private int soundcount;

    #endregion 変数

    /// <summary>
    /// Hides the base Cache with new so it can be run from the inspector context menu; it only
    /// forwards to the base.
    /// </summary>
    [ContextMenu("Cache")]
    private new void Cache()
    {
        base.Cache();
    }

    protected override System.Collections.IEnumerator Init()
    {
        // Sets the location and active stage before any lookups, because the GetStageObject calls
        // below search the stage objects by name.
        GetStageGroup.SetLocation("家");
        GetStageGroup.ActiveStage("遊戯室");
        // 階段アニメーション
        this.stairs = StageGroup.GetStageObject("遊戯室の階段アニメーション");
        // 階段裏ヒント
        var hinttag = PublicMethod.StringBuild("St", GameExtention.SceneManager.NowSceneID + 1, "_階段裏ヒント(アップ)");
        // The tag includes the next scene number; for example, with NowSceneID 12 it becomes
        // "St13_階段裏ヒント(アップ)".
        this.stairsback = UpScreenGroup.GetUpObject(hinttag);
        this.stairsback.SetActive(true);
        // ビショップオブジェ
        this.bishops.Add(StageGroup.GetStageObject("ビショップ駒(オブジェ)"));
        // ビショップズーム
        this.bishops.Add(StageGroup.GetStageObject("ビショップ駒(ズーム)"));
        // アイテムビショップ
        this.itembishop = UpScreenGroup.GetUpObject("ビショップ駒(アップ)");
        this.itembishop.SetActive(true);
        // ピアノキーボード空き
        this.keybords.Add(UpScreenGroup.GetUpObject("ピアノの鍵盤消える場所(アップ)"));
        // ピアノ鍵盤
        this.keybords.Add(UpScreenGroup.GetUpObject("ピアノの鍵盤の蓋(アップ)"));
        // ゼンマイズーム
        this.zoom_spring = StageGroup.GetStageObject("オルゴールのゼンマイ(ズーム)");
        // ゼンマイ
        this.spring = UpScreenGroup.GetUpObject("オルゴールのゼンマイ(アップ)");
        // ゼンマイ正転
        TweenRotation tween;
        // Both tweens sit on the same spring object. Index 0 winds it over 2 s from zero to
        // (0,0,-720), two full turns about z, and its finish hands over to index 1.
        tween = this.spring.AddComponent<TweenRotation>();
        tween.TweenInit(2.0f, () => TweenSpringFinish1());
        tween.from = UnityEngine.Vector3.zero;
        tween.to = UnityEngine.Vector3.back * 720;
        this.tweensprings.Add(tween);
        // ゼンマイ逆転
        tween = this.spring.AddComponent<TweenRotation>();
        tween.TweenInit(5.0f, () => TweenSpringFinish2());
        // The unwind starts where the wind ends, so the spring does not jump between the two
        // tweens; it loops back to zero over 5 s until MusicSound stops it.
        tween.from = this.tweensprings[0].to;
        tween.to = UnityEngine.Vector3.zero;
        tween.style = UITweener.Style.Loop;
        this.tweensprings.Add(tween);
        // オルゴール
        this.musicbox = UpScreenGroup.GetUpObject("書斎のオルゴール(アップ)").GetComponent<Animator>();
        // Each animation event on the music box calls MusicSound, which is how the notes stay in
        // step with the animation.
        this.musicbox.GetComponent<AddEventDelegate>().AddEvent(() => this.MusicSound());

        yield return null;
    }

    protected override System.Collections.IEnumerator IFade()
    {
        // Hides the bottom toolbar and re-enables colliders before the base fade, then shows
        // banners only when an AdManager instance exists.
        this.GetUI.GetToolBar.IsToolBarInActive(ToolBar.Type.Bottom);
        this.GetStageGroup.IsObjColl = true;          // コライダー再生
        yield return StartCoroutine(base.IFade());

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.IconShow("アイテムアイコン");
        }

        // Started without waiting, so IFade ends while the opening text still runs.
        StartCoroutine(this.IEventStrat());
    }

    /// <summary>
    /// 開始イベント
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator IEventStrat()
    {
        // Waits one frame before sending the opening text.
        yield return null;
        yield return StartCoroutine(this.GetStageTextSend("開始"));
    }

    /// <summary>
    /// ステージクリア
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator IStageClear()
    {
        // Locks the text window and colliders into the clear state so nothing else can be tapped
        // while the applause plays.
        this.GetTextWindow.IsClear = true;
        this.GetStageGroup.IsForeverObjColl = true;  // コライダー再生
        this.GetTextWindow.IsCloseSound = false;
        this.GetTextWindow.IsUICollid = true;
        // 拍手再生
        AudioObject clip = AudioController.Play("拍手");
        // Waits for the full applause clip before the closing text.
        yield return new WaitForSeconds(clip.clipLength);

        // 途中拍手の中断
        var data = this.GetStageText.GetText("拍手が終わった後");
        // Only the first line gets the start action, so zoom-close priority is set as soon as the
        // closing text begins.
        data[0].LinestartAction = () =>
        {
            this.GetTextWindow.IsZoomClosePrior = true;
        };

        yield return StartCoroutine(this.GetStageTextSend(
                data));

        this.GetTextWindow.IsUICollid = true;
        // Starts the stage-clear event only after the closing text has finished.
        this.GetStageClear.EventStart();
    }

    /// <summary>
    /// テキスト用意
    /// </summary>
    protected override void SetText()
    {
    }

    public override void OnStageMoveed()
    {
        base.OnStageMoveed();
    }

    public override void ItemUpScreen(ItemBox itembox)
    {
        base.ItemUpScreen(itembox);
    }

    public override void OnPlayRoomChessBord()
    {
        // With the bishop in hand, the item is used. Both bishop objects, the board one and its
        // zoom view, are shown, and the stairs appear in two timed steps.
        if (Session.GetBoolean("item(bishop)", false))
        {
            this.GetTextWindow.IsClear = true;
            this.GetTextWindow.IsUICollid = true;
            this.GetStageGroup.IsForeverObjColl = true;
            this.GetItem.ItemUsed("item(bishop)");
            AudioObject clip = AudioController.Play("unlock");
            this.bishops.ForEach(obj => obj.SetActive(true));
            // After the unlock sound has played, all zoom screens are closed, and the stairs
            // animation is shown 0.5 s later.
            CoroutineCommon.CallWaitForSeconds(clip.clipLength, () =>
            {
                this.GetZoomScreen.AllScreenDisable();
                CoroutineCommon.CallWaitForSeconds(0.5f, () =>
                {
                    this.stairs.SetActive(true);
                });
            });
        }
        else
        {
            base.OnPlayRoomChessBord();
        }
    }

    public override void StairsSound()
    {
        // ステージクリア
        this.eventcount++;
        // Calls 1 and 2 play the normal stairs sound; call 3 and any later call start IStageClear.
        if (eventcount <= 2)
        {
            base.StairsSound();
        }
        else
        {
            StartCoroutine(IStageClear());
        }
    }

    public override void OnPlayRoomStairsBack()
    {
        if (!Session.GetBoolean("階段裏ヒント", false))
        {
            // Records that the hint behind the stairs has been seen; St13_OnStudyRoomBook needs
            // this flag before it opens the catalog.
            Session.SetBoolean("階段裏ヒント", true);
        }
        base.OnPlayRoomStairsBack();
    }

    public void St13_OnUpItemBishop()
    {
        // Hides the pickup so it can only be taken once, adds the item, and replaces the current
        // close-up with the item's close-up.
        this.itembishop.SetActive(false);
        this.GetItem.OnItemGet("item(bishop)", "ItemBishop");
        this.GetUpScreen.SelectUpScreenClose();
        this.GetUpScreen.OnUpScreen("ItemBishop", issound: true);
        this.AddToStartStageTextSend("ビショップの駒をタップ");
    }

    public override void OnStudyRoomMusicBox()
    {
        // Entering the music-box view resets the note counter, stops both spring tweens at their
        // start, clears the playing flag and returns the animator to idle, so a half-finished run
        // does not carry over.
        this.soundcount = 0;
        this.tweensprings[0].ResetToBeginning();
        this.tweensprings[0].enabled = false;
        this.tweensprings[1].ResetToBeginning();
        this.tweensprings[1].enabled = false;
        Session.SetBoolean("オルゴール再生中", false);
        this.musicbox.Play("待機");
        base.OnStudyRoomMusicBox();
    }

    public override void OnUpStudyRoomMusicBox()
    {
        // While the spring is hidden, a tap either falls back to the base handler or, if the
        // spring item is held, uses it and shows the spring both close up and in zoom.
        if (!spring.activeSelf)
        {
            if (!Session.GetBoolean("item(spring)", false))
            {
                base.OnUpStudyRoomMusicBox();
            }
            else
            {
                this.GetItem.ItemUsed("item(spring)");
                this.spring.SetActive(true);
                this.zoom_spring.SetActive(true);
            }
        }
        else
        {
            // The playing flag stops repeated taps from restarting the tune until MusicSound
            // clears it at the sixth event.
            if (Session.GetBoolean("オルゴール再生中", false))
            {
                return;
            }
            Session.SetBoolean("オルゴール再生中", true);
            AudioController.Play("spring");
            this.tweensprings[0].PlayForward();
        }
    }

    private void TweenSpringFinish1()
    {
        // The wind tween is reset and disabled, then the looping unwind starts, and the music
        // animation begins 0.5 s later.
        this.tweensprings[0].ResetToBeginning();
        this.tweensprings[0].enabled = false;
        this.tweensprings[1].PlayForward();
        CoroutineCommon.CallWaitForSeconds(0.5f, () =>
        {
            this.musicbox.Play("アニメーション開始");
        });
    }

    private void TweenSpringFinish2()
    {
    }

    private void MusicSound()
    {
        // ソソレシシ
        soundcount++;
        // Events 1 to 5 play the notes so, so, re, si, si in order, matching the piano answer.
        if (soundcount == 1)
        {
            AudioController.Play("music_box_so");
        }
        else if (soundcount == 2)
        {
            AudioController.Play("music_box_so");
        }
        else if (soundcount == 3)
        {
            AudioController.Play("music_box_re");
        }
        else if (soundcount == 4)
        {
            AudioController.Play("music_box_si");
        }
        else if (soundcount == 5)
        {
            AudioController.Play("music_box_si");
        }
        else if (soundcount == 6)
        {
            // The sixth event ends the run: the counter goes back to 0, the looping unwind is
            // stopped, and the box can be played again.
            soundcount = 0;
            this.tweensprings[1].ResetToBeginning();
            this.tweensprings[1].enabled = false;
            Session.SetBoolean("オルゴール再生中", false);
        }
    }

    public void St13_OnStudyRoomBook()
    {
        // The catalog opens only after the stairs hint has been seen; opening it sets the flag
        // that lets OnUpTeddyBearBack give the spring.
        if (Session.GetBoolean("階段裏ヒント", false))
        {
            if (!Session.GetBoolean("カタログ見た", false))
            {
                Session.SetBoolean("カタログ見た", true);
            }
            this.GetUpScreen.OnUpScreen("Catalog", true);
        }
    }

    public override void OnUpTeddyBearBack()
    {
        // Before the catalog has been seen the base behaviour runs. After that, the spring is
        // given only while the bear's spring object is still visible, so it is handed out once.
        if (!Session.GetBoolean("カタログ見た", false))
        {
            base.OnUpTeddyBearBack();
        }
        else if (this.teddybear.Spring.activeSelf)
        {
            this.teddybear.Spring.SetActive(false);
            this.GetItem.OnItemGet("item(spring)", "Spring");
            this.GetUpScreen.SelectUpScreenClose();
            this.GetUpScreen.OnUpScreen("Spring", issound: true);
            this.AddToStartStageTextSend("テディベアのぜんまいをタップ");
        }
    }

    public override void OnPlayRoomPiano()
    {
        // Opening the piano clears any partly entered sequence.
        this.keybord = string.Empty;
        base.OnPlayRoomPiano();
    }

    public override void OnUpPianoKeyBoard_Do()
    {
        // Each key handler sends its note to Check and passes its base handler, which Check calls
        // only when the key is accepted.
        this.Check("ド", () => base.OnUpPianoKeyBoard_Do());
    }

    public override void OnUpPianoKeyBoard_Re()
    {
        this.Check("レ", () => base.OnUpPianoKeyBoard_Re());
    }

    public override void OnUpPianoKeyBoard_Mi()
    {
        this.Check("ミ", () => base.OnUpPianoKeyBoard_Mi());
    }

    public override void OnUpPianoKeyBoard_Fa()
    {
        this.Check("フ", () => base.OnUpPianoKeyBoard_Fa());
    }

    public override void OnUpPianoKeyBoard_So()
    {
        this.Check("ソ", () => base.OnUpPianoKeyBoard_So());
    }

    public override void OnUpPianoKeyBoard_Ra()
    {
        this.Check("ラ", () => base.OnUpPianoKeyBoard_Ra());
    }

    public override void OnUpPianoKeyBoard_Si()
    {
        this.Check("シ", () => base.OnUpPianoKeyBoard_Si());
    }

    private void Check(string sound, System.Action action)
    {
        // Appends the note and compares by length. A sequence shorter than the 5-character answer
        // just plays the key. At 5 characters a match plays the key, swaps the piano objects and
        // shows the success text. Any other sequence plays "ng", skips the key, and starts again
        // from empty.
        this.keybord = PublicMethod.StringBuild(this.keybord, sound);
        if (this.keybord.Length < this.answer.Length)
        {
            action();
        }
        else if (this.keybord == this.answer)
        {
            action();
            // For example, keys ソ,ソ,レ,シ play normally; a fifth シ makes "ソソレシシ" and solves the
            // puzzle, while a fifth ド gives a mismatch and clears the input.
            this.ActiveChange(this.keybords[0], this.keybords[1]);
            this.AddToStartCommonTextSend("正解のようだ");
        }
        else
        {
            AudioController.Play("ng");
            this.keybord = string.Empty;
            this.AddToStartCommonTextSend("違うようだ");
        }
    }
}
