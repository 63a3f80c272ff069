/*
 * Moves a single hint arrow between serialized anchor transforms and shows it at each. The
 * SetPoint coroutine steps through the anchors in order, one per call, while SetPoint(int) jumps
 * to any index, and IHintArrowInActive hides the arrow a frame later.
 */
using System.Collections;
using GameExtention;
using UnityEngine;

public class HintArrow : MonoBehaviour
{
    [SerializeField]
    Transform hintarrow;
    [SerializeField]
    Transform[] hintarrow_point;

    public UISprite ArrowSprite { get; private set; }
    public bool IsArrowActive
    {
        get => cachegameobj.activeSelf;
        set => cachegameobj.SetActive(value);
    }

    int count, maxpoint;
    GameObject cachegameobj;

    void Awake()
    {
        cachegameobj = hintarrow.gameObject;
        IsArrowActive = false;
        ArrowSprite = hintarrow.GetComponent<UISprite>();

        // Highest valid anchor index; with three anchors it is 2.
        maxpoint = hintarrow_point.Length - 1;
    }

    void Start()
    {

    }

    public IEnumerator SetPoint()
    {
        // count rises by one per call, so once the last anchor is reached further calls only
        // yield.
        if (count <= maxpoint)
        {
            SetPoint(count);
            
            count++;
        }
        yield return null;
    }

    public void SetPoint(int pointid)
    {
        if (pointid <= maxpoint)
        {
            IsArrowActive = true;
            // Parenting to the anchor and zeroing local position and rotation snaps the arrow onto
            // it.
            hintarrow.parent = hintarrow_point[pointid];
            hintarrow.localPosition = Vector3.zero;
            hintarrow.localRotation = Quaternion.identity;
        }
    }
    public IEnumerator IHintArrowInActive()
    {
        yield return null;

        IsArrowActive = false;
    }
}
