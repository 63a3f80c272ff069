/*
 * Moves this transform from where it was on enable to target_obj's position over time seconds,
 * then fires the AddEventDelegate completion event and disables itself. Progress is linear or
 * shaped by curve depending on type, and the target position is read again every frame, so a
 * moving target is followed.
 */
using UnityEngine;

[RequireComponent(typeof(AddEventDelegate))]
public class ObjectLiner : MonoBehaviour
{
    public enum AnimationTyoe
    {
        Constant,
        Curve
    }
    public AnimationTyoe type;

    [SerializeField]
	Transform target_obj;
    [SerializeField]
	float time;
    [SerializeField]
	AnimationCurve curve;

    [SerializeField]
	AddEventDelegate completed_event;

	float starttime;
    Vector3 start;

	Transform this_obj;

	void OnEnable()
	{
		this_obj = this.transform;

        if (completed_event == null)
        {
            completed_event = this.GetComponent<AddEventDelegate>();
        }

        // A zero or negative duration snaps straight to the target, runs the completion event and
        // disables, so Update never divides by it.
        if(time <= 0f)
        {
            this_obj.position = this.target_obj.position;
            if(this.completed_event != null)
            {
                this.completed_event.StartEvent();
            }
            this.enabled = false;
            return;
        }

        this.starttime = Time.timeSinceLevelLoad;
        this.start = this_obj.position;
	}

	void Update ()
	{
        float diff = Time.timeSinceLevelLoad - starttime;
        // For example, with time 2 and 0.5 s elapsed t is 0.25; in Curve mode the curve's value at
        // 0.25 becomes the lerp factor, and Vector3.Lerp clamps that factor to the 0 to 1 range.
        float t = diff / time;

        // Disabling stops further Update calls, so the event fires once per enable; enabling again
        // restarts the move from the current position through OnEnable.
        if(t >= 1f)
        {
            this_obj.position = this.target_obj.position;

            if(this.completed_event != null)
            {
                this.completed_event.StartEvent();
            }

            this.enabled = false;
        }

        switch (type)
        {
            case AnimationTyoe.Constant:
                this_obj.position = Vector3.Lerp(this.start, this.target_obj.position, t);
                break;
            case AnimationTyoe.Curve:
                float revice_value = curve.Evaluate(t);
                this_obj.position = Vector3.Lerp(this.start, this.target_obj.position, revice_value);
                break;
        }
	}

	/// <summary>
	/// this_obj is set only in OnEnable, so nothing is drawn before the first enable; start shows
	/// the position captured then.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (this_obj == null)
			return;
		Gizmos.DrawSphere (target_obj.position, 0.1f);
		Gizmos.DrawSphere (start, 0.1f);
		Gizmos.DrawLine (start, target_obj.position);
	}
}
