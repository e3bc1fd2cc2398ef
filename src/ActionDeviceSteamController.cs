using Steamworks;

namespace W3Launcher
{
	/// <summary>
	/// Reads the first connected Steam controller through SteamInput, only while Steam runs. The
	/// action set "menu" holds a digital action for each of GamepadActions, named in lower case.
	/// </summary>
	public class ActionDeviceSteamController : IActionDevice
	{
		private readonly InputHandle_t[] ControllerHandles = new InputHandle_t[Constants.STEAM_INPUT_MAX_COUNT];
		private InputActionSetHandle_t ActionSet;
		private readonly GamepadActions[] Actions =
		{
			GamepadActions.Up, GamepadActions.Down, GamepadActions.Left, GamepadActions.Right,
			GamepadActions.Accept, GamepadActions.Cancel, GamepadActions.Reset, GamepadActions.Start,
		};
		private readonly InputDigitalActionHandle_t[] ActionHandles;

		public ActionDeviceSteamController()
		{
			// Allocated before the Steam check so the array always has one slot per action.
			// Without Steam, GetActions returns before reading it.
			ActionHandles = new InputDigitalActionHandle_t[Actions.Length];
			if (!App.IsSteamInitialized)
				return;

			SteamInput.Init(true);
			ActionSet = SteamInput.GetActionSetHandle("menu");
			for (int i = 0; i < Actions.Length; i++)
			{
				// Each action is looked up by its enum name in lower case: Accept becomes
				// "accept".
				ActionHandles[i] = SteamInput.GetDigitalActionHandle(Actions[i].ToString().ToLowerInvariant());
			}
		}

		private int GetConnectedControllers()
		{
			if (!App.IsSteamInitialized)
				return 0;

			// Refreshes SteamInput's state so the controller list read next is current.
			SteamInput.RunFrame();
			return SteamInput.GetConnectedControllers(ControllerHandles);
		}

		public bool IsConnected()
		{
			return GetConnectedControllers() > 0;
		}

		public GamepadActions GetActions()
		{
			var actions = GamepadActions.None;
			if (GetConnectedControllers() == 0)
				return actions;

			var controller = ControllerHandles[0];
			// The set is activated on every call, before any action is read from the controller.
			SteamInput.ActivateActionSet(controller, ActionSet);
			for (int i = 0; i < Actions.Length; i++)
			{
				// A nonzero bState counts as pressed.
				if (SteamInput.GetDigitalActionData(controller, ActionHandles[i]).bState != 0)
					actions |= Actions[i];
			}
			return actions;
		}
	}
}
