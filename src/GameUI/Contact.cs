/*
 * Drives an in-game contact panel: a menu of mission, talk and give-up buttons (buttons[0]) plus
 * answer-choice panels (buttons[1] and up), with all dialogue fed through the shared TextWindow.
 * Init must run first to cache the body, text data and scene-based tags; ContactStart then opens
 * the panel and plays the menu in. Each menu button plays the menu out and runs a coroutine that
 * feeds text, and ISendWait waits for the player to dismiss it before playing the menu back in.
 * Question answers toggle IsSelect, may post a log entry and choose a reply tag, while TweenFlag
 * pairs each tween's play-in and play-out finish callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GameExtention;
using ActTransmission;
using static ActTransmission.DataTransmission;

namespace GameUI
{
    public class Contact : MonoBehaviour
    {
        /// <summary>
        /// First child of this object, cached by Init and shown by ContactStart.
        /// </summary>
        GameObject body;

        [SerializeField]
        List<ContactButton> buttons;

        [SerializeField]
        GameObject toolbarcoll;
        [SerializeField]
        UnityEngine.GameObject bgcoll;

        public bool IsActive { get; private set; }
        bool _isselect;
        /// <summary>
        /// Stays default, with a null selection list, until ITalk asks a question.
        /// </summary>
        AnswerObj answerobj = default;
        /// <summary>
        /// The setter opens (true) or closes (false) the answer panel at selecttype by playing its
        /// tween forward or back. Index 0 is the menu, so a selecttype below 1 only stores the
        /// flag. IQuestion waits on this flag and OnAnswer clears it.
        /// </summary>
        public bool IsSelect
        {
            get => _isselect;
            private set
            {
                _isselect = value;

                if (selecttype >= 1)
                {
                    if (_isselect)
                    {
                        buttons[selecttype].contents.SetActive(true);
                    }
                    buttons[selecttype].contents.Play(_isselect);
                }
            }
        }

        /// <summary>
        /// One bit per tween: a clear bit means the next finish callback is for playing in, and a
        /// set bit means it is for playing out.
        /// </summary>
        TweenFlag tweenflag;

        TextWindow textwindow;
        TextData common_text;

        ButtonType buttontype;
        TalkType talktype;

        string questiontag;
        /// <summary>
        /// Index into buttons for the answer panel: ITalk sets it from the question's face field
        /// minus one, and OnGiveUp fixes it at 1.
        /// </summary>
        int selecttype;
        /// <summary>
        /// Cycles 1, 2, 1, … as the hint line number used by ITalk.
        /// </summary>
        int hintid;
        AnswerType answertype;

        int sceneid;
        bool isquestion;
        /// <summary>
        /// isend marks a closing in progress so the final menu play-out also hides bgcoll; isbutton
        /// marks that the menu was closed by a button press rather than by ending.
        /// </summary>
        bool isend, isbutton;

        /// <summary>
        /// Enumerator of the text feed most recently handed out, so that a new feed can stop the
        /// old one.
        /// </summary>
        IEnumerator sendmethod;

        /// <summary>
        /// Must run before ContactStart and the button handlers, since they use body, textwindow,
        /// common_text and the tags set here.
        /// </summary>
        public void Init()
        {
            body = transform.GetChild(0).gameObject;

            tweenflag = default;

            buttons.ForEach(button => button.Init());

            buttons[0].contents.SetOnFinished(TweenButtonFinish);
            for (int i = 1; i < buttons.Count; i++)
            {
                buttons[i].contents.SetOnFinished(TweenAnswerFinish);
            }
            if (toolbarcoll.activeSelf)
            {
                toolbarcoll.SetActive(false);
            }

            common_text = GameDataExtension.Data.CommonText;
            textwindow = TextWindow.Instance;

            // NowSceneID is used here as 0-based, so sceneid is 1-based; scene 0 gives the tag
            // suffix 01 through the d2 format.
            sceneid = SceneManager.NowSceneID + 1;
            talktype = TalkType.Hint;
            hintid = 1;
            questiontag = PublicMethod.StringBuild("質問-", sceneid.ToString("d2"));
            // The question's asked state is stored as 1 under questiontag, so each scene offers
            // its question once, even across sessions.
            isquestion = PlayerPrefs.GetInt(questiontag, 0) == 1;

        }

        public void ContactStart()
        {
            isend = false;

            if (BaseGameManager.Instance != null)
            {
                BaseGameManager.Instance.CameraEffect(true);
            }
            body.SetActive(true);
            IsActive = true;

            bgcoll.SetActive(true);
            toolbarcoll.SetActive(true);

            StartCoroutine(IContactStart());
        }

        /// <summary>
        /// Waits one frame, closes any open text window, pauses 0.35 s, feeds the opening text and
        /// then plays the menu in; that play-in finish runs TweenButtonFinish, which re-enables the
        /// menu colliders.
        /// </summary>
        IEnumerator IContactStart()
        {
            yield return null;

            if (textwindow.IsActive)
            {
                textwindow.TextWindowClose(true);
            }

            yield return new WaitForSeconds(.35f);

            yield return StartCoroutine(GetCommonTextSend("通信開始", is_closebutton: false));

            yield return null;

            buttons[0].contents.SetActive(true);
            buttons[0].contents.PlayForward();
        }

        public void ContactEnd(System.Action end)
        {
            StartCoroutine(IContactEnd(end));
        }

        IEnumerator IContactEnd(System.Action end)
        {
            // Set before the menu plays out, so TweenButtonFinish also hides bgcoll. The callback
            // runs right after the reverse tween starts, not after it finishes.
            isend = true;

            yield return StartCoroutine(GetCommonTextSend("通信終了", is_closebutton: false));

            yield return new WaitForSeconds(.5f);

            textwindow.TextWindowClose(true);

            buttons[0].contents.PlayReverse();
            if (BaseGameManager.Instance != null)
            {
                BaseGameManager.Instance.CameraEffect(false);
            }

            end?.Invoke();
            yield return null;
        }

        public void OnMission()
        {
            OnButton(ButtonType.Mission);

            StartCoroutine(IMission());
        }

        /// <summary>
        /// Feeds two texts, the second tagged by scene, and each waits for the send button, which
        /// the window clears when pressed. ISendWait waits on the second text and then reopens the
        /// menu.
        /// </summary>
        IEnumerator IMission()
        {
            yield return StartCoroutine(GetCommonTextSend("ミッション確認", is_closebutton: false));
            textwindow.IsSendButtonActive = true;

            yield return null;
            yield return new WaitWhile(() => textwindow.IsSendButtonActive);

            string texttag = PublicMethod.StringBuild("ミッション-", sceneid.ToString("d2"));
            yield return StartCoroutine(GetCommonTextSend(texttag, is_closebutton: false));
            textwindow.IsSendButtonActive = true;

            yield return null;

            yield return StartCoroutine(ISendWait());
        }

        public void OnTalk()
        {
            OnButton(ButtonType.Talk);

            StartCoroutine(ITalk());
        }

        /// <summary>
        /// With no question asked yet, Talk gives hint 1 and switches to Question; the next Talk
        /// asks the question; later Talks give hint 2, then hint 1, and so on. For sceneid 3 and
        /// hintid 1 the tag ends in -03-01.
        /// </summary>
        IEnumerator ITalk()
        {
            if (talktype == TalkType.Hint)
            {
                string talktag = PublicMethod.StringBuild("会話-", sceneid.ToString("d2"), "-", hintid.ToString("d2"));
                hintid = hintid < 2 ? hintid + 1 : 1;
                // After a hint, the next Talk asks the question only if it has not been asked yet.
                talktype = isquestion ? TalkType.Hint : TalkType.Question;

                yield return StartCoroutine(GetCommonTextSend(talktag, is_closebutton: false));
                textwindow.IsSendButtonActive = true;
            }
            else
            {
                // Marked as asked and saved before the question is shown, so it is not offered
                // again for this scene.
                isquestion = true;
                PlayerPrefs.SetInt(questiontag, 1);
                talktype = TalkType.Hint;

                List<TextData.Data.Content.Line> questiondata = common_text.GetText(1, questiontag);

                // The first line's face field holds a 1-based panel number, so a value of 2
                // selects buttons[1].
                int.TryParse(questiondata[0].face, out selecttype);
                selecttype--;

                answerobj.type = questiondata[0].platetype;
                // pointtype lists the choice labels separated by '-'; for example, A-B-C gives
                // three labels. Only as many labels as the panel has fonts are written.
                answerobj.selection = questiondata[0].pointtype.Split('-').ToList();

                for (int i = 0; i < buttons[selecttype].fonts.Count && i < answerobj.selection.Count; i++)
                {
                    var l = buttons[selecttype].fonts[i];
                    string str = answerobj.selection[i];

                    // One exact label string gets letter spacing 70 and all others get none;
                    // labels of up to 3 characters use font size 70, and longer ones use 40.
                    l.spacingX = str == "はい" ? 70 : 0;

                    l.fontSize = str.Length < 4 ? 70 : 40;
                    l.text = str;
                }

                yield return StartCoroutine(GetCommonTextSend(questiondata, is_closebutton: false));

                // Opens the choices and waits for an answer and its reply before ISendWait reopens
                // the menu.
                yield return StartCoroutine(IQuestion());
            }

            yield return StartCoroutine(ISendWait());
        }

        /// <summary>
        /// After 0.5 s it opens the choice panel and waits until OnAnswer clears IsSelect. Plate
        /// types A and B have a single reply, while any other type appends the answer number, so
        /// type C answered No (2) gives a tag ending in C-2.
        /// </summary>
        IEnumerator IQuestion()
        {
            yield return new WaitForSeconds(.5f);

            IsSelect = true;

            yield return new WaitWhile(() => IsSelect);

            string replytag = PublicMethod.StringBuild("パターン", answerobj.type);

            if (answerobj.type != "A" && answerobj.type != "B")
            {
                replytag = PublicMethod.StringBuild(replytag, "-", (int)answertype);
            }

            yield return null;

            yield return StartCoroutine(GetCommonTextSend(replytag, is_closebutton: false));

            // The reply waits on this send button inside ISendWait, which ITalk runs next.
            textwindow.IsSendButtonActive = true;
            yield return null;
        }

        public void OnGiveUp()
        {
            // Give-up always uses the answer panel at index 1.
            selecttype = 1;
            OnButton(ButtonType.GiveUp);

            StartCoroutine(IGiveUp());
        }

        /// <summary>
        /// Opens the choices after the text but does not wait for them; OnAnswerYes or OnAnswerNo
        /// continues the flow.
        /// </summary>
        IEnumerator IGiveUp()
        {
            yield return StartCoroutine(GetCommonTextSend("ギブアップ", is_closebutton: false));
            yield return new WaitForSeconds(.5f);

            IsSelect = true;
        }

        /// <summary>
        /// Yes on give-up: a fixed text, then this scene's answer text, then back to the menu.
        /// </summary>
        IEnumerator IAnswerText()
        {
            yield return StartCoroutine(GetCommonTextSend("はいを選んだら", is_closebutton: false));
            textwindow.IsSendButtonActive = true;

            yield return new WaitWhile(() => textwindow.IsSendButtonActive);

            string texttag = PublicMethod.StringBuild("答え-", sceneid.ToString("d2"));
            yield return StartCoroutine(GetCommonTextSend(texttag, is_closebutton: false));
            textwindow.IsSendButtonActive = true;

            yield return StartCoroutine(ISendWait());
        }

        /// <summary>
        /// No on give-up: one fixed text, then back to the menu.
        /// </summary>
        IEnumerator INonAnswerText()
        {
            yield return StartCoroutine(GetCommonTextSend("いいえを選んだら", is_closebutton: false));
            textwindow.IsSendButtonActive = true;

            yield return StartCoroutine(ISendWait());
        }

        /// <summary>
        /// Shared start of every menu action. It disables the menu colliders and plays the menu
        /// out, and because isbutton is set, the play-out finish leaves StageGroup untouched.
        /// </summary>
        void OnButton(ButtonType type)
        {
            AudioController.Play("enter");
            buttontype = type;
            isbutton = true;
            toolbarcoll.SetActive(true);
            buttons[0].coll2ds.ForEach(coll2d => coll2d.enabled = false);
            buttons[0].contents.PlayReverse();
        }

        /// <summary>
        /// Waits for the player to dismiss the last text, feeds the continuation text and plays the
        /// menu back in; that play-in finish re-enables the menu colliders.
        /// </summary>
        IEnumerator ISendWait()
        {
            yield return new WaitWhile(() => textwindow.IsSendButtonActive);

            yield return StartCoroutine(GetCommonTextSend("通信継続", is_closebutton: false));

            buttons[0].contents.SetActive(true);
            buttons[0].contents.PlayForward();
        }

        /// <summary>
        /// Relies on the menu tween strictly alternating in and out. A play-in finish releases the
        /// toolbar collider, re-enables the menu colliders one frame later and sets the bit. A
        /// play-out finish marks the panel inactive, hides the menu, hides bgcoll if ending and
        /// clears the bit.
        /// </summary>
        void TweenButtonFinish()
        {
            if (!tweenflag.HasFlag(TweenFlag.Contents))
            {
                isbutton = false;
                toolbarcoll.SetActive(false);
                CoroutineCommon.CallWaitForOneFrame(() => buttons[0].coll2ds.ForEach(coll2d => coll2d.enabled = true));

                tweenflag |= TweenFlag.Contents;
                return;
            }

            IsActive = false;
            // StageGroup's object collision is turned off only when the menu closed without a
            // button press, which here means from IContactEnd.
            if (StageGroup.Instance != null && !isbutton)
            {
                StageGroup.Instance.IsObjColl = false;
            }

            buttons[0].contents.SetActive(false);

            if (isend)
            {
                bgcoll.SetActive(false);
            }

            tweenflag &= ~TweenFlag.Contents;
        }

        /// <summary>
        /// For talk questions Yes is logged as 3; for give-up it starts the answer text.
        /// </summary>
        public void OnAnswerYes()
        {
            answertype = AnswerType.Yes;
            OnAnswer();

            if (buttontype == ButtonType.Talk)
            {
                AnswerTransmission(3);
            }
            else if (buttontype == ButtonType.GiveUp)
            {
                StartCoroutine(IAnswerText());
            }
        }

        /// <summary>
        /// No is logged as 2 for talk, or shows the decline text for give-up.
        /// </summary>
        public void OnAnswerNo()
        {
            answertype = AnswerType.No;
            OnAnswer();

            if (buttontype == ButtonType.Talk)
            {
                AnswerTransmission(2);
            }
            else if (buttontype == ButtonType.GiveUp)
            {
                StartCoroutine(INonAnswerText());
            }
        }

        /// <summary>
        /// Other is logged as 1 only for talk; on give-up no follow-up coroutine starts.
        /// </summary>
        public void OnAnswerOther()
        {
            answertype = AnswerType.Other;
            OnAnswer();

            if (buttontype == ButtonType.Talk)
            {
                AnswerTransmission(1);
            }
        }

        /// <summary>
        /// 回答送信
        /// </summary>
        /// <param name="isyes">はい：３、いいえ：２、その他：１</param>
        void AnswerTransmission(int isyes)
        {
            // Scenes whose 1-based id is above 13 are not logged.
            if (SceneManager.NowSceneID + 1 > 13) return;

            // The posted value holds the 0-based scene id and the answer code, so scene 4 answered
            // Yes gives question4,3.
            string str = "question" + SceneManager.NowSceneID + "," + isyes;
            PostData postobj = new PostData("question", str);

            string url = "http://questions.example/club/question_log.php";
            // IPostRequest comes from the statically imported DataTransmission.
            StartCoroutine(
                IPostRequest(
                    url,
                    true,
                    new PostData[] { postobj }
                    )
                );
        }

        /// <summary>
        /// Closes the answer panel through IsSelect, which also releases IQuestion's wait, and
        /// disables the panel's colliders until its next play-in finish.
        /// </summary>
        void OnAnswer()
        {
            AudioController.Play("enter");
            IsSelect = false;
            buttons[selecttype].coll2ds.ForEach(coll2d => coll2d.enabled = false);
        }

        /// <summary>
        /// Same in/out alternation as TweenButtonFinish, applied to the current answer panel: a
        /// play-in finish re-enables its colliders one frame later, and a play-out finish hides it.
        /// </summary>
        void TweenAnswerFinish()
        {
            if (!tweenflag.HasFlag(TweenFlag.Answer))
            {
                isbutton = false;
                CoroutineCommon.CallWaitForOneFrame(() => buttons[selecttype].coll2ds.ForEach(coll2d => coll2d.enabled = true));

                tweenflag |= TweenFlag.Answer;
                return;
            }

            buttons[selecttype].contents.SetActive(false);

            tweenflag &= ~TweenFlag.Answer;
        }

        enum ButtonType //Button
        {
            Mission,
            Talk,
            GiveUp
        }

        enum TalkType
        {
            Hint,
            Question
        }

        /// <summary>
        /// These numeric values are appended to reply tags in IQuestion.
        /// </summary>
        enum AnswerType //Answer
        {
            Yes = 1,
            No,
            Other
        }

        struct AnswerObj
        {
            public string type;
            public List<string> selection;

            public AnswerObj(string _type, List<string> _selection)
            {
                type = _type;
                selection = _selection;
            }
        }

        [Flags]
        enum TweenFlag
        {
            Contents = 1 << 0,
            Answer = 1 << 1
        }

        //Method
        protected IEnumerator GetCommonTextSend(string texttag, float sendtime = .02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
        {
            // Looks up the lines for the tag and defers to the list overload; the enumerator it
            // returns is not started here, so callers start it.
            if (sendmethod != null)
            {
                StopCoroutine(sendmethod);
            }

            var data = common_text.GetText(1, texttag);

            sendmethod = GetCommonTextSend(data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod);
            return sendmethod;
        }

        protected IEnumerator GetCommonTextSend(List<TextData.Data.Content.Line> data, float sendtime = .02f, bool isend_uicoll = false, bool is_closebutton = true, Func<IEnumerator> startmetod = null, Func<IEnumerator> endmetod = null)
        {
            // Stops the previous feed so that only one runs, stores the new enumerator and returns
            // it unstarted; callers run it with StartCoroutine.
            if (sendmethod != null)
            {
                StopCoroutine(sendmethod);
            }

            sendmethod = textwindow.TextSend(data, sendtime, isend_uicoll, is_closebutton, startmetod, endmetod);
            return sendmethod;
        }
    }
}
