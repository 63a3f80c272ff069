/*
 * Controls a two-part tool bar. The top part shows the stage label and number, and the bottom part
 * has left and right arrows that step EventGroupID through a range of stage location groups. Init
 * must run before other members: it caches the managers, reads the min and max group IDs from
 * StageGroup, takes the first active group as the current one, sets the arrows and label, applies
 * a stored vertical offset once, and finds the "BgColl" child behind IsColl2D. OnArrow lets
 * BaseGameManager handle a move itself; otherwise LeftMove or RightMove is used, and then the new
 * group is activated and labelled. BehaviorType chooses between clamping at the ends (Once) and
 * wrapping around (Loop).
 */
using GameExtention;
using System;
using System.Linq;
using UnityEngine;
using AddToolBar = GameExtention.AddToolBar;

public class ToolBar : MonoBehaviour
{
    public enum BehaviorType
    {
        Once,
        Loop
    }

    /// <summary>
    /// All equals Top plus Bottom, so HasFlag matches both parts for All.
    /// </summary>
    [Flags]
    public enum Type
    {
        Top = 1,
        Bottom = 2,
        All = 3
    }

    [SerializeField] private BehaviorType behaviortype;

    [SerializeField] private Top top;

    [SerializeField] private Bottom bottom;

    public Top GetTop { get { return top; } }
    public Bottom GetBottom { get { return bottom; } }

    /// <summary>
    /// Found in Init; IsColl2D needs Init to have run first.
    /// </summary>
    private GameObject coll2d;

    public int EventGroupID { get; private set; }
    public int MaxEventGroupNum { get; private set; }
    public int MinEventGroupNum { get; private set; }

    /// <summary>
    /// Makes sure the stored offset is added only once even if Init is called again.
    /// </summary>
    private bool toolpos;

    private UIManager ui_manager;

    private BaseGameManager manager;

    private bool isarrow_reverse;

    public bool IsColl2D { get { return coll2d.activeSelf; } set { coll2d.SetActive(value); } }

    public void Init()
    {
        if (manager == null)
            manager = Singleton<BaseGameManager>.Instance;

        ui_manager = Singleton<UIManager>.Instance;

        top.Init(ui_manager.GetMenu, ui_manager.GetContact);

        MaxEventGroupNum = Singleton<StageGroup>.Instance.GetLocationMaxID();
        MinEventGroupNum = Singleton<StageGroup>.Instance.GetLocationMinID();
        // The first active group from min to max becomes current; if none is active, EventGroupID
        // keeps its earlier value.
        for (var i = MinEventGroupNum; i <= MaxEventGroupNum; i++)
        {
            var obj = Singleton<StageGroup>.Instance.GroupList[i];

            if (obj.CacheGameObject.activeSelf)
                EventGroupID = i;
            else
                continue;

            break;
        }

        BottomButtonActive();
        var location = StageGroup.StageTag(EventGroupID);

        SetLocation(location);

        if (!toolpos)
        {
            // Adds the stored "toolpos" offset, 8 when unset, to the bottom anchor height.
            bottom.AnchorHeight += PlayerPrefs.GetFloat("toolpos", 8);
            toolpos = true;
        }
        
        var objlist = transform.Cast<Transform>().OrderBy(t => t.name).ToList();

        // Requires a direct child named "BgColl"; an empty match would fail at index 0.
        coll2d = objlist.Where(obj => obj.name == "BgColl").ToList()[0].gameObject;
    }

    /// <summary>
    /// In Once mode each arrow appears only if there is room to move that way; in Loop mode both
    /// are always shown.
    /// </summary>
    private void BottomButtonActive()
    {
        if (behaviortype == BehaviorType.Once)
        {
            bottom.IsLeftArrowActive = EventGroupID > MinEventGroupNum;
            bottom.IsRightArrowActive = EventGroupID < MaxEventGroupNum;
        }
        else
        {
            bottom.IsLeftArrowActive = true;
            bottom.IsRightArrowActive = true;
        }
    }

    public void IsToolBarActive(Type type)
    {
        if (type.HasFlag(Type.Top))
        {
            top.IsActive = true;
            if (Singleton<AdManager>.Instance != null)
                Singleton<AdManager>.Instance.IconShow();
        }

        if (type.HasFlag(Type.Bottom))
            bottom.IsActive = true;
    }

    public void IsToolBarInActive(Type type)
    {
        if (type.HasFlag(Type.Top))
        {
            top.IsActive = false;
            if(Singleton<AdManager>.Instance != null)
                Singleton<AdManager>.Instance.IconHide();
        }

        if (type.HasFlag(Type.Bottom))
            bottom.IsActive = false;
    }

    public void OnArrow(Transform obj)
    {
        AudioController.Play("enter");

        var iscustom = false;
        // The manager returns true when it has handled the move itself, and in that case the
        // default step is skipped.
        if (obj == bottom.LeftTransform)
        {
            if (manager != null)
            {
                iscustom = manager.OnLeftMove();
            }
            if(!iscustom)
                LeftMove();
        }
        else if (obj == bottom.RightTransform)
        {
            if (manager != null)
            {
                iscustom = manager.OnRightMove();
            }
            if(!iscustom)
                RightMove();
        }

        // The current group is activated and labelled whether the move was custom or default.
        StageGroup.EventGroupActive(EventGroupID);
        var location = StageGroup.StageTag(EventGroupID);

        SetLocation(location);

        Singleton<BaseGameManager>.Instance.OnStageMoveed();
    }

    public void SetLocation(string location)
    {
        // Labels of 7 or more characters get a line break after the seventh, so "ABCDEFGHIJ"
        // becomes "ABCDEFG\nHIJ".
        top.StageLabel = location.Length < 7 ? location : location.Insert(7, "\n");
    }

    /// <summary>
    /// Once mode clamps at the minimum and hides the left arrow there. Loop mode wraps, for example
    /// with min 0 and max 3, stepping left from 0 gives 3.
    /// </summary>
    public void LeftMove()
    {
        EventGroupID--;

        if (behaviortype == BehaviorType.Once)
        {
            bottom.IsRightArrowActive = true;
            if (EventGroupID <= MinEventGroupNum)
            {
                EventGroupID = MinEventGroupNum;
                bottom.IsLeftArrowActive = false;
            }
        }
        else
        {
            if (EventGroupID < MinEventGroupNum)
            {
                EventGroupID = MaxEventGroupNum;
            }
        }
    }

    /// <summary>
    /// Mirror of LeftMove: Once mode clamps at the maximum and hides the right arrow; Loop mode
    /// wraps from max+1 back to min.
    /// </summary>
    public void RightMove()
    {
        EventGroupID++;

        if (behaviortype == BehaviorType.Once)
        {
            bottom.IsLeftArrowActive = true;
            if (EventGroupID >= MaxEventGroupNum)
            {
                EventGroupID = MaxEventGroupNum;
                bottom.IsRightArrowActive = false;
            }
        }
        else
        {
            if (EventGroupID > MaxEventGroupNum)
            {
                EventGroupID = MinEventGroupNum;
            }
        }
    }

    public Transform ItemBoxObj { get { return top.ItemGroupObj; } }

    public void MenuCloseFinish()
    {
        top.MenuCloseFinished();
    }

    public void OnTopButton(Transform button)
    {
        top.HideObjCollActive(button, button);
        top.OnButton(button);
    }

    public void OnItemBoxArrow(Transform arrow)
    {
        top.OnItemBoxArrow(arrow);
    }

    [Serializable]
    public class Top : AddToolBar.AddTop
    {
        [SerializeField] private GameObject obj;

        [SerializeField] private GameObject menu_button;

        [SerializeField] private UILabel stage_label;

        public string StageLabel
        {
            get { return stage_label.text; }
            set
            {
                // An empty or null value is replaced by a fallback tag text.
                if (stage_label != null)
                    stage_label.text = !String.IsNullOrEmpty(value) ? value : "タグ無し";
            }
        }

        [SerializeField] private UILabel stagenumber_label;

        public string StageNumberLabel { get { return stagenumber_label.text; } set { stagenumber_label.text = value; } }

        public bool IsMenuButton { get { return menu_button.activeSelf; } set { menu_button.SetActive(value); } }

        public bool IsActive { get { return obj.activeSelf; } set { obj.SetActive(value); } }

        public void Init(GameUI.Menu _menu, GameUI.Contact _contact)
        {
            base.Init(_menu, _contact);

            // Shows the scene number one-based with two digits, so scene ID 0 shows "01".
            StageNumberLabel = (SceneManager.NowSceneID + 1).ToString("d2");
        }
    }

    [Serializable]
    public class Bottom : AddToolBar.AddBottom
    {
        [SerializeField] private GameObject obj;

        [SerializeField] private UI2DSprite leftarrow;

        [SerializeField] private UI2DSprite rightarrow;

        private UIAnchor anchor;

        /// <summary>
        /// The UIAnchor is looked up on first use and cached. Setting the value runs the anchor
        /// update once so the new offset takes effect immediately.
        /// </summary>
        public float AnchorHeight
        {
            get
            {
                if (anchor == null)
                {
                    anchor = obj.GetComponent<UIAnchor>();
                }

                return anchor.pixelOffset.y;
            }
            set
            {
                if (anchor == null)
                {
                    anchor = obj.GetComponent<UIAnchor>();
                }

                var pixel_offset = anchor.pixelOffset;
                pixel_offset.y = value;

                anchor.pixelOffset = pixel_offset;

                anchor.runOnlyOnce = true;
                anchor.AnchorUpdate();
            }
        }

        public bool IsActive { get { return obj.activeSelf; } set { obj.SetActive(value); } }

        public Transform LeftTransform { get { return leftarrow.cachedTransform; } }

        public Transform RightTransform { get { return rightarrow.cachedTransform; } }

        public bool IsLeftArrowActive
        {
            get { return leftarrow.cachedGameObject.activeSelf; }
            set
            {
                ArrowActive(leftarrow, false, value);
            }
        }

        public bool IsRightArrowActive
        {
            get { return rightarrow.cachedGameObject.activeSelf; }
            set
            {
                ArrowActive(rightarrow, false, value);
            }
        }

        /// <summary>
        /// With iscolor false the arrow's active state is toggled. With true the sprite and its
        /// child labels are grayed and the active state is left as it is.
        /// </summary>
        private void ArrowActive<T>(T arrow, bool iscolor, bool value)where T : UIBasicSprite
        {
            if (!iscolor)
            {
                arrow.SetActive(value);
            }
            else
            {
                arrow.SetColor(Color.gray);
                var obj = arrow.cachedTransform;

                for(int i = 0; i < obj.childCount; i++)
                {
                    var label = obj.GetChild(i).GetComponent<UILabel>();

                    if(label != null)
                    {
                        label.SetColor(Color.gray);
                    }
                }
            }
        }
    }
}
