/*
 * Base menu for one machine instance type. OpenFor casts the generic reference to the typed one,
 * which throws if its list holds another type. Open stores the reference here and in MenuSystem,
 * then calls OnOpen. Closing clears MenuSystem's machine after the base close.
 */
using UnityEngine;

public abstract class MachineMenuUI<T> : UIMenu where T : struct, IMachineInstance<T>
{
	[SerializeField]
	public MouseInteraction _mouseInteraction;

	[SerializeField]
	public GameObject _blockerEntireScreen;

	public GameConfirmationMenu _gameConfirmationMenu;

	public MachineInstanceRef<T> _currentMachine;

	public bool IsOpen => isVisible;

	public abstract MachineTypeEnum GetMachineEnumType();

	public void ShowBlockerEntireScreen(bool show)
	{
		_blockerEntireScreen.SetActive(show);
	}

	public override void Start()
	{
		base.Start();
		Init();
	}

	public virtual void Init()
	{
	}

	public virtual void Open(in MachineInstanceRef<T> newMachine)
	{
		_currentMachine = newMachine;
		MenuSystem.openMachine = newMachine;
		OnOpen();
	}

	public override void OpenFor(GenericMachineInstanceRef machine)
	{
		Open((MachineInstanceRef<T>)machine);
	}

	public override void OnClose(bool closeCarouselUI = true)
	{
		base.OnClose(closeCarouselUI);
		MenuSystem.CloseMachine();
	}
}
