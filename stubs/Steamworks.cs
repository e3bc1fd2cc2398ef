// Stand-in for the Steamworks.NET package, which no registry here serves. The Steam client is a
// platform and sign-in service that is not rebuilt: no Steam client runs here, so SteamAPI.Init()
// answers false and SteamInput reports no connected controller.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init()
		{
			return false;
		}

		public static void RunCallbacks()
		{
		}

		public static void Shutdown()
		{
		}
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return new CSteamID();
		}
	}

	public static class SteamApps
	{
		/// <summary>
		/// The Steam client's default game language.
		/// </summary>
		public static string GetCurrentGameLanguage()
		{
			return "english";
		}
	}

	public static class Constants
	{
		public const int STEAM_INPUT_MAX_COUNT = 16;
	}

	public struct InputHandle_t
	{
		public ulong m_InputHandle;
	}

	public struct InputActionSetHandle_t
	{
		public ulong m_InputActionSetHandle;
	}

	public struct InputDigitalActionHandle_t
	{
		public ulong m_InputDigitalActionHandle;
	}

	public struct InputDigitalActionData_t
	{
		public byte bState;
		public byte bActive;
	}

	public static class SteamInput
	{
		public static bool Init(bool bExplicitlyCallRunFrame)
		{
			return false;
		}

		public static void RunFrame()
		{
		}

		/// <summary>
		/// Fills the array with the connected controllers and answers their count: none here.
		/// </summary>
		public static int GetConnectedControllers(InputHandle_t[] handlesOut)
		{
			return 0;
		}

		public static InputActionSetHandle_t GetActionSetHandle(string pszActionSetName)
		{
			return new InputActionSetHandle_t();
		}

		public static void ActivateActionSet(InputHandle_t inputHandle, InputActionSetHandle_t actionSetHandle)
		{
		}

		public static InputDigitalActionHandle_t GetDigitalActionHandle(string pszActionName)
		{
			return new InputDigitalActionHandle_t();
		}

		public static InputDigitalActionData_t GetDigitalActionData(InputHandle_t inputHandle, InputDigitalActionHandle_t digitalActionHandle)
		{
			return new InputDigitalActionData_t();
		}
	}
}
