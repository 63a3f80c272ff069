using UnityEngine;

/// <summary>
/// Root of a stage's UI. It holds the tool bar, menu, contact and ad confirmation, and starts them
/// once the stage is set up.
/// </summary>
public class UIManager : Singleton<UIManager>
{
	[SerializeField]
	ToolBar toolbar;
	[SerializeField]
	GameUI.Menu menu;
	[SerializeField]
	GameUI.Contact contact;
	[SerializeField]
	ActAdConfirmation adconfirmation;
	[SerializeField]
	GameObject uicamera;

	public ToolBar GetToolBar { get { return toolbar; } }
	public GameUI.Menu GetMenu { get { return menu; } }
	public GameUI.Contact GetContact { get { return contact; } }
	public ActAdConfirmation GetAdConfirmation { get { return adconfirmation; } }
	public GameObject GetCamera { get { return uicamera; } }

	/// <summary>
	/// Called by BaseGameManager after the stage's own Init, when the rooms and items are in place.
	/// </summary>
	public void Init()
	{
		toolbar.Init();
		menu.Init();
		contact.Init();
		adconfirmation.Init();
	}
}
