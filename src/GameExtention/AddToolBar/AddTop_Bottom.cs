/*
 * Drives a top toolbar that slides open for the Item, Contact or Menu buttons, plus a bottom pair
 * of up and down arrows. OnButton flips an open state, sets the frame's target width and calls
 * TweenStart, which plays the frame, move and fade tweens together. The tween finish callbacks
 * then flip bits in the isreverse field, so each finish knows whether it ended an opening or a
 * closing play. Requests recorded by OnButton (the Item, Contact and Menu bits) are handled in
 * MoveObjTweenFinish after an opening play: it shows the item arrows, starts the contact label
 * animation or opens the menu. Init must run before any button handling, since it sets up every
 * tween and the item-box pager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GameExtention.AddToolBar
{
    public class AddTop
    {
        /// <summary>
        /// Bit set held in isreverse. Frame, HideObj and MoveObj are flipped by the tween finish
        /// callbacks to tell an opening finish from a closing one. ContactLabel marks the dot
        /// coroutine as running. Contact, Item and Menu are requests set by OnButton for
        /// MoveObjTweenFinish to act on.
        /// </summary>
        [FlagsAttribute]
        enum ReverseFlag
        { 
            Frame      = 1 << 0,
            HideObj    = 1 << 1,
            MoveObj    = 1 << 2,
            Contact    = 1 << 3,
            ContactLabel   = 1 << 4,
            Menu       = 1 << 5,
            Item       = 1 << 6,
        }

        /// <summary>
        /// Tweens driven by the toolbar: hideobjs fade out, and moveobjs slide to one entry of
        /// tween_target. Init shifts those entries left, and TweenStart picks entry 0 for Item and
        /// Contact and entry 1 for Menu.
        /// </summary>
        [System.Serializable]
        public struct TweenObj
        {
            public List<TweenAlpha> hideobjs;
            public List<TweenPosition> moveobjs;
            public List<Vector3> tween_target;
        }
            
        [SerializeField]
        TweenWidth topframe;

        [SerializeField]
        UILabel contact_label;

        [SerializeField]
        List<GameObject> closes;

        [SerializeField]
        TweenObj tweenobjs;

        [SerializeField]
        AnimationCurve animacurve;

        [SerializeField]
        GameObject itembox_group;

        [SerializeField]
        ItemBoxArrow itembox_arrow;

        Transform _itemgroup;

        /// <summary>
        /// Colliders of the move objects, gathered in Init. They are disabled while a toolbar tween
        /// plays and re-enabled after MoveObjTweenFinish's delay.
        /// </summary>
        List<Collider2D> moveobjcoll2ds = new List<Collider2D>();

        /// <summary>
        /// TweenPosition on the same object as topframe. Only the Menu button plays it forward, and
        /// MenuCloseFinished reverses it.
        /// </summary>
        TweenPosition frame_pos;

        /// <summary>
        /// Pager for the item box scroll view. The left and right arrows step a clamped page index
        /// and center the scroll view on that page, and an arrow is switched off and its collider
        /// disabled at either end.
        /// </summary>
        [System.Serializable]
        class ItemBoxArrow
        {
            [SerializeField]
            GameObject body;

            [SerializeField]
            List<UISprite> arrows;

            [SerializeField]
            UIScrollView scrollview;

            Transform pagebody;

            UICenterOnChild center;

            List<Transform> pages = new List<Transform>();


            ItemManager item_manager;

            /// <summary>
            /// Sprite names indexed by active state: entry 0 when off, entry 1 when on.
            /// </summary>
            List<string> arrow_name = new List<string>() 
            {
                "btn(item_arrow_off)",
                "btn(item_arrow_on)",
            };

            /// <summary>
            /// Index into pages of the page currently centered, kept within 0..pages.Count-1 by
            /// LeftArrow and RightArrow.
            /// </summary>
            int pagecount;

            public bool IsItemBoxArrowActive
            { 
                get{
                    return body.activeSelf;
                }

                set{
                    body.SetActive(value);
                }
            }

            /// <summary>
            /// Resets the scroll view and its centering, leaves only arrow 1 (next page) enabled
            /// and hides the arrow body. It then collects the scroll view's children as pages
            /// sorted by name, so page order follows child names, not hierarchy order.
            /// </summary>
            public void Init(ItemManager manager)
            {
                item_manager = manager;
                pagebody = scrollview.transform;
                scrollview.ResetPosition();

                center = scrollview.GetComponent<UICenterOnChild>();
                center.Recenter();

                SetArrowActive(false);
                SetArrowActive(true, id: 1);

                if (IsItemBoxArrowActive)
                    IsItemBoxArrowActive = false;

                pages = pagebody.Cast<Transform>().OrderBy(t => t.name).ToList();
            }

            /// <summary>
            /// With id -1, the sprite and collider state go to every arrow; any other id touches
            /// only that arrow. Check uses 0 for the previous-page arrow and 1 for the next-page
            /// arrow.
            /// </summary>
            public void SetArrowActive(bool isactive, int id = -1)
            {
                string spritename = arrow_name [isactive ? 1 : 0];

                if (id == -1)
                {
                    arrows.ForEach(arrow =>
                        {
                            arrow.spriteName = spritename;
                            arrow.GetComponent<Collider2D>().enabled = isactive;
                        });
                }
                else
                {
                    arrows[id].spriteName = spritename;
                    arrows[id].GetComponent<Collider2D>().enabled = isactive;
                }
            }

            /// <summary>
            /// Any arrow whose name lacks "Left" counts as the right arrow. The index moves first,
            /// Check then updates both arrows, and the scroll view is centered on the new page.
            /// </summary>
            public void OnArrow(Transform arrow)
            {
                if (arrow.name.Contains("Left"))
                {
                    LeftArrow();
                }
                else
                {
                    RightArrow();
                }

                Check();

                center.CenterOn(pages[pagecount]);
            }

            void LeftArrow()
            {
                // Stops at 0, so presses on the first page leave it there.
                pagecount = pagecount != 0 ? pagecount - 1 : 0;
            }

            void RightArrow()
            {
                // With 3 pages, pagecount 1 becomes 2, and 2 stays 2.
                bool is_end = pagecount >= pages.Count - 1 ? true : false;
                pagecount = is_end != true ? pagecount + 1 : pages.Count - 1;
            }

            void Check()
            {
                // On page 0 of 3 the left arrow is off and the right arrow on; on page 2 it is the
                // other way round.
                bool is_p = pagecount > 0 ? true : false;
                SetArrowActive(isactive: is_p, id: 0);

                is_p = pagecount < pages.Count - 1 ? true : false;
                SetArrowActive(isactive: is_p, id: 1);
            }
        }

        ItemManager item_manager;

        /// <summary>
        /// Set to 0 in Init; each bit's meaning is described on ReverseFlag.
        /// </summary>
        ReverseFlag isreverse;

        GameUI.Menu menu;

        GameUI.Contact contact;

        /// <summary>
        /// Open state of the toolbar. Each OnButton call flips it, and MenuCloseFinished forces it
        /// to false. TweenStart plays tweens forward when it is true and in reverse when it is
        /// false.
        /// </summary>
        bool isbutton;

        public bool IsItemBoxArrowActive
        { 
            get{
                return itembox_arrow.IsItemBoxArrowActive;
            }

            set{
                itembox_arrow.IsItemBoxArrowActive = value;
            }
        }

        public void SetArrowActive(bool isactive, int id = -1)
        {
            itembox_arrow.SetArrowActive(isactive: isactive, id: id);
        }

        public bool IsItemGroup
        { 
            get{
                return itembox_group.activeSelf;
            }

            set{
                itembox_group.SetActive(value);
            }
        }

        /// <summary>
        /// Caches itembox_group's transform on first read.
        /// </summary>
        public Transform ItemGroupObj
        { 
            get{
                if (_itemgroup == null)
                    _itemgroup = itembox_group.transform;

                return _itemgroup;
            }
        }

        /// <summary>
        /// Must run before OnButton. It gives the frame width tween a from of 500, records current
        /// positions as the from of the frame and move tweens, and wires the finish callbacks. It
        /// also fills moveobjcoll2ds and initializes the item pager.
        /// </summary>
        protected void Init(GameUI.Menu _menu, GameUI.Contact _contact)
        {
            menu = _menu;
            contact = _contact;

            item_manager = Singleton<ItemManager>.Instance;

            topframe.from = 500;
            MyExtention.TweenInit(topframe, 0.25f, animacurve, FrameTweenFinish);

            frame_pos = topframe.GetComponent<TweenPosition>();
            frame_pos.from = topframe.transform.localPosition;
            MyExtention.TweenInit(frame_pos, 0.25f, animacurve);

            tweenobjs.hideobjs.ForEach(hideobj => 
                {
                // Hide objects fade from fully visible to invisible when played forward.
                hideobj.from = 1.0f;
                hideobj.to = 0.0f;
                MyExtention.TweenInit(hideobj, 0.25f, animacurve, HideObjTweenFinish);
                });
            tweenobjs.moveobjs.ForEach(moveobj => 
                {
                moveobj.from = moveobj.cachedTransform.localPosition;
                MyExtention.TweenInit(moveobj, 0.25f, animacurve, MoveObjTweenFinish);
            
                // Move objects without a Collider2D are animated but never blocked.
                Collider2D coll2d = moveobj.GetComponent<Collider2D>();
                    if(coll2d != null)
                        moveobjcoll2ds.Add(coll2d);
                });

            isreverse = 0;

            float left_width = topframe.cachedWidget.cachedTransform.localPosition.x;
            for(int i = 0; i < tweenobjs.tween_target.Count; i++)
            {
                Vector3 pos = tweenobjs.tween_target[i];
                // Shifts each target left by the distance between the frame's x and -320. For
                // example, a frame at x -400 gives |-320 + 400| = 80, so a target at x 100 becomes
                // 20.
                pos.x = pos.x - Mathf.Abs(-320.0f - left_width);

                tweenobjs.tween_target[i] = pos;
            }

            itembox_arrow.Init(item_manager);
        }

        /// <summary>
        /// Each finish flips the Frame bit, so the bit is set after an odd number of finishes.
        /// HideObjTweenFinish does the same for HideObj.
        /// </summary>
        void FrameTweenFinish()
        {
            if (isreverse.HasFlag(ReverseFlag.Frame) == true)
                isreverse &= ~ReverseFlag.Frame;
            else
                isreverse |= ReverseFlag.Frame;
        }

        void HideObjTweenFinish()
        {
            if (isreverse.HasFlag(ReverseFlag.HideObj) == true)
                isreverse &= ~ReverseFlag.HideObj;
            else
                isreverse |= ReverseFlag.HideObj;
        }

        /// <summary>
        /// Called when a move tween finishes. If the MoveObj bit is set, this finish follows a
        /// closing play, so the bit is cleared and nothing else happens. Otherwise it handles the
        /// pending requests in the order Item, Contact, Menu, then sets MoveObj so the next finish
        /// counts as a closing one.
        /// </summary>
        void MoveObjTweenFinish()
        {
            int close = -1;

            // OnButton and MenuCloseFinished disabled the move objects' colliders. They are
            // re-enabled after either play, only after this delay so a tap can't land while the
            // buttons are still settling.
            CoroutineCommon.CallWaitForSeconds(
                0.33333334f, () =>
                {
                    moveobjcoll2ds.ForEach(
                        coll2d =>
                        {
                            coll2d.enabled = true;
                        }); 
                }); 

            if (isreverse.HasFlag(ReverseFlag.MoveObj) == true)
            {
                isreverse &= ~ReverseFlag.MoveObj;
                
                return;
            }
            // Item request: shows the item pager and marks closes[1] to be shown. A pending
            // Contact request below overrides that choice with closes[0].
            if (isreverse.HasFlag(ReverseFlag.Item) == true)
            {
                IsItemBoxArrowActive = true;
                isreverse &= ~ReverseFlag.Item;

                close = 1;
            }
            // The Contact bit stays set until ContactEnd's callback in OnButton clears it. The
            // label and the dot coroutine therefore start here after an opening play.
            if (isreverse.HasFlag(ReverseFlag.Contact) == true)
            {
                contact_label.SetActive(true);
                CoroutineCommon.Start(IContactLabelDot());

                close = 0;
            }
            else
            {
                // With no contact pending, restores the text window's close buttons. The up-screen
                // check runs second, so it wins over the zoom close.
                if (Singleton<BaseGameManager>.Instance.GetZoomScreen.IsColl == true)
                {
                    Singleton<TextWindow>.Instance.IsZoomCloseActive = true;
                }

                if (Singleton<UpScreenGroup>.Instance.IsUp == true)
                {
                    Singleton<TextWindow>.Instance.IsZoomCloseActive = false;
                    Singleton<TextWindow>.Instance.IsUpCloseActive = true;
                }

                CoroutineCommon.Stop(IContactLabelDot());
            }

            // Menu request: opens the menu if one was passed to Init, then clears the request.
            if (isreverse.HasFlag(ReverseFlag.Menu) == true)
            {
                if (menu != null)
                    menu.OnMenu();
                isreverse &= ~ReverseFlag.Menu;
            }

            if (close != -1)
                closes[close].SetActive(true);

            isreverse |= ReverseFlag.MoveObj;
        }

        /// <summary>
        /// Animates the contact label while it is active, changing its text every 0.6 s through
        /// one, two and three dots, then none. A count of 1 to 3 appends a dot, and a count of 4
        /// resets the suffix to empty. The ContactLabel bit stops a second run from starting, and
        /// contact.ContactStart is called once per run.
        /// </summary>
        IEnumerator IContactLabelDot()
        {
            if (isreverse.HasFlag(ReverseFlag.ContactLabel) == true)
                yield break;

            contact.ContactStart();
            isreverse |= ReverseFlag.ContactLabel;

            int count = 0;
            string adddot = string.Empty;

            while (contact_label.cachedGameObject.activeSelf == true)
            {
                count++;
                if (count <= 3)
                    adddot = PublicMethod.StringBuild(adddot, ".");
                else
                {
                    count = 0;
                    adddot = string.Empty;
                }

                contact_label.text = PublicMethod.StringBuild("通信中", adddot);
                yield return new WaitForSeconds(0.6f);
            }

            // Waits one frame after the label is hidden before clearing the bit that lets a new
            // run start.
            yield return null;

            isreverse &= ~ReverseFlag.ContactLabel;

        }

        /// <summary>
        /// Sets the collider state of every hide object except the one whose transform is the given
        /// button. Hide objects without a Collider2D are skipped.
        /// </summary>
        public void HideObjCollActive(Transform button, bool isactive)
        {
            tweenobjs.hideobjs.ForEach(
                hideobj =>
                {
                    if (button != hideobj.transform)
                    {
                        Collider2D coll2d = hideobj.GetComponent<Collider2D>();
                        if (coll2d != null)
                            coll2d.enabled = isactive;
                    }
                });
        }

        /// <summary>
        /// Toggles the toolbar for the pressed button, chosen by its object name: Item, Contact or
        /// Menu. Move colliders are disabled first and are only re-enabled by MoveObjTweenFinish.
        /// </summary>
        public void OnButton(Transform obj)
        {
            moveobjcoll2ds.ForEach(
                coll2d =>
                {
                    coll2d.enabled = false;
                }); 

            isbutton = !isbutton;
            int target = 0;

            if (isbutton == true)
            {
                // Opening sets the frame width target: Screen.width + 64 for Item, 290 for Contact
                // and 0 for Menu. Any other name also gets 0.
                int left_width = 0;
                if (obj.name == "Item")
                {
                    left_width = Screen.width + 64;
                }
                else if (obj.name == "Contact")
                {
                    left_width = 290;
                }
                else if (obj.name == "Menu")
                {
                    left_width = 0;
                }

                topframe.to = left_width;


            }
            else
            {
                // Closing hides closes[1], which MoveObjTweenFinish shows after an Item opening.
                if(closes[1].activeSelf == true)
                {
                    closes[1].SetActive(false);
                }
                    
                

                AudioController.Play("back");
            }

            if (obj.name == "Item")
            {
                // Tells the item manager the new state when it exists. The Item request bit is set
                // only on opening, and the pager is hidden on closing.
                if (Singleton<ItemManager>.Instance != null)
                    Singleton<ItemManager>.Instance.OnItemAppearance(isbutton);

                if (isbutton == true)
                {
                    AudioController.Play("enter");

                    isreverse |= ReverseFlag.Item;
                }
                else
                {   
                    IsItemBoxArrowActive = false;
                }
            }
            else if (obj.name == "Contact")
            {
                if (isbutton == true)
                {
                    AudioController.Play("contact");

                    isreverse |= ReverseFlag.Contact;
                    if (Singleton<StageGroup>.Instance != null)
                        Singleton<StageGroup>.Instance.IsObjColl = true;

                    // Opening Contact closes an open text window, marked as a prior close, and
                    // turns off its up and zoom close buttons. MoveObjTweenFinish restores those
                    // buttons when no contact is pending.
                    if (Singleton<TextWindow>.Instance.IsActive == true)
                    {
                        Singleton<TextWindow>.Instance.IsPriorCloseActive = true;
                        Singleton<TextWindow>.Instance.IsZoomClosePrior = true;
                        Singleton<TextWindow>.Instance.TextWindowClose(true);
                    }

                    if (Singleton<TextWindow>.Instance.IsUpCloseActive == true)
                    {
                        Singleton<TextWindow>.Instance.IsUpCloseActive = false;
                    }

                    if (Singleton<TextWindow>.Instance.IsZoomCloseActive == true)
                    {
                        Singleton<TextWindow>.Instance.IsZoomCloseActive = false;
                    }
                }
                else
                {
                    // Closing Contact disables this button's collider and holds back the close
                    // tween until contact.ContactEnd calls back. The callback hides the label and
                    // clears the Contact bit, and the early return keeps TweenStart from running
                    // twice.
                    obj.GetComponent<Collider2D>().enabled = false;

                    contact.ContactEnd(() =>
                    {
                        if(closes[0].activeSelf == true)
                            closes[0].SetActive(false);
                        
                        contact_label.SetActive(false);
                        isreverse &= ~ReverseFlag.Contact;

                        TweenStart(obj, target);
                    });

                    return;
                }

            }
            else if (obj.name == "Menu")
            {
                if (isbutton == true)
                {
                    AudioController.Play("enter");
                    isreverse |= ReverseFlag.Menu;
                }

                // Menu uses tween_target[1] both when opening and when closing, and plays
                // frame_pos forward here either way. MenuCloseFinished is the path that reverses
                // it.
                target = 1;
                frame_pos.PlayForward();
            }

            TweenStart(obj, target);
        }

        /// <summary>
        /// Plays the frame and all move tweens in the direction given by isbutton and sends every
        /// move object to tween_target[target]. It fades every hide object except the pressed
        /// button, so that button stays visible.
        /// </summary>
        void TweenStart(Transform obj, int target)
        {
            topframe.Play(isbutton);

            tweenobjs.moveobjs.ForEach(moveobj => 
                {
                    moveobj.to = tweenobjs.tween_target[target];
                    moveobj.Play(isbutton);
                });

            //Item Anim
            tweenobjs.hideobjs.Where
            (
                hideobj =>
            hideobj.transform != obj
            ).ToList().ForEach
            (
                item =>
                {
                item.Play(isbutton);
                }
            );
        }

        /// <summary>
        /// Closes the toolbar after the menu by forcing the closed state instead of toggling it. It
        /// disables the move colliders, reverses all tweens and fades every hide object except the
        /// one named Menu back in. The Menu bit was already cleared when the menu opened.
        /// </summary>
        public void MenuCloseFinished()
        {
            moveobjcoll2ds.ForEach(
                coll2d =>
                    {
                        coll2d.enabled = false;
                    }); 

            isbutton = false;
            frame_pos.PlayReverse();

            topframe.PlayReverse();
            tweenobjs.moveobjs.ForEach(moveobj => 
                {
                    moveobj.PlayReverse();
                });

            //Item Anim
            tweenobjs.hideobjs.Where
            (
            hideobj =>
            hideobj.name != "Menu"
            ).ToList().ForEach
            (
                item =>
                {
                item.PlayReverse();
                }
            );
        }

        public void OnItemBoxArrow(Transform arrow)
        {
            itembox_arrow.OnArrow(arrow);
        }
    }

    /// <summary>
    /// Pair of bottom arrows: addarrow[0] is the up arrow and addarrow[1] the down arrow, so the
    /// list needs at least two entries.
    /// </summary>
    public class AddBottom
    {
        [SerializeField]
        List<UI2DSprite> addarrow;

        public Transform UpTransform
        {
            get{
                return addarrow[0].cachedTransform;
            }
        }

        public Transform DownTransform
        {
            get{
                return addarrow[1].cachedTransform;
            }
        }

        public bool IsUpArrowActive
        { 
            get{ return addarrow[0].cachedGameObject.activeSelf; }

            set{ ArrowActive(addarrow[0], value:value); }
        }

        public bool IsDownArrowActive
        { 
            get{ return addarrow[1].cachedGameObject.activeSelf; }

            set{ ArrowActive(addarrow[1], value:value); }
        }

        /// <summary>
        /// With iscolor false, shows or hides the arrow according to value. With iscolor true,
        /// value is ignored, and the arrow and any UILabel children are tinted gray instead. The
        /// property setters only use the first path.
        /// </summary>
        void ArrowActive(UIBasicSprite arrow, bool iscolor = false, bool value = false)
        {
            if (iscolor == false)
            {
                arrow.SetActive(value);
            }
            else
            {
                arrow.SetColor(Color.gray);
                Transform tr = arrow.cachedTransform;
                for(int i = 0; i < tr.childCount; i++)
                {
                    UILabel label = tr.GetChild(i).GetComponent<UILabel>();
                    if(label != null)
                        label.SetColor(Color.gray);
                }
            }
        }
    }
}
