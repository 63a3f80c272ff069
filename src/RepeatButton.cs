/*
 * While the button is held, re-fires the first onPress delegate of the sibling UIEventTrigger
 * every interval seconds of real time, but only while lock_button is assigned and inactive.
 */
using UnityEngine;


public class RepeatButton : MonoBehaviour {
	public float interval = 0.25F;

	public GameObject lock_button;

	UIEventTrigger event_action;
	bool mIsPressed = false;
	float mNextClick = 0f;

	public bool IsLockButtonActive
	{
		get
		{
			// A missing lock_button counts as active, which keeps repeating switched off.
			bool result = true;
			if (lock_button != null)
			{
				result = lock_button.activeSelf;
			}
			return result;
		}
	}

    void Awake()
    {
		this.event_action = this.GetComponent<UIEventTrigger>();
	}

    void Start()
    {

    }
    void Update()
    {
		if (mIsPressed && Time.realtimeSinceStartup > mNextClick && !this.IsLockButtonActive) {
			mNextClick = Time.realtimeSinceStartup + interval;

			if (this.event_action != null)
			{
				// Assumes onPress holds at least one entry; only the first one is run.
				this.event_action.onPress[0].Execute();
			}
		}
    }
	void OnPress(bool isPressed)
	{
		mIsPressed = isPressed;
		// The first repeat comes one interval after the press, 0.25 s with the default; real time
		// keeps repeats going even when timeScale is 0.
		mNextClick = Time.realtimeSinceStartup + interval;
	}
}
