// Stand-in for the Steamworks.NET API (SteamInput). Action names get handles as they are asked for;
// the controllers and their action states are set by the caller (tests, the player) through
// ConnectController, PressDigitalAction, ReleaseDigitalAction and SetAnalogAction.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamInput
    {
        private class Controller
        {
            public InputHandle_t Handle;
            public ulong ActiveActionSet;
            public readonly HashSet<string> PressedDigitalActions = new HashSet<string>();
            public readonly Dictionary<string, float[]> AnalogActions = new Dictionary<string, float[]>();
        }

        private static bool isInitialized;
        private static ulong lastHandle;
        private static readonly Dictionary<string, ulong> actionSetHandles = new Dictionary<string, ulong>();
        private static readonly Dictionary<string, ulong> digitalActionHandles = new Dictionary<string, ulong>();
        private static readonly Dictionary<string, ulong> analogActionHandles = new Dictionary<string, ulong>();
        private static readonly List<Controller> controllers = new List<Controller>();

        /// <summary>Starts Steam Input; it needs SteamAPI.Init() first.</summary>
        public static bool Init(bool bExplicitlyCallRunFrame)
        {
            isInitialized = SteamAPI.IsInitialized;
            return isInitialized;
        }

        /// <summary>The stand-in sends no device callbacks, so there is nothing to enable.</summary>
        public static void EnableDeviceCallbacks()
        {
        }

        public static InputActionSetHandle_t GetActionSetHandle(string pszActionSetName)
        {
            return new InputActionSetHandle_t(GetHandle(actionSetHandles, pszActionSetName));
        }

        public static void ActivateActionSet(InputHandle_t inputHandle, InputActionSetHandle_t actionSetHandle)
        {
            var controller = FindController(inputHandle);
            if (controller != null) controller.ActiveActionSet = actionSetHandle.m_InputActionSetHandle;
        }

        public static InputAnalogActionHandle_t GetAnalogActionHandle(string pszActionName)
        {
            return new InputAnalogActionHandle_t(GetHandle(analogActionHandles, pszActionName));
        }

        public static InputDigitalActionHandle_t GetDigitalActionHandle(string pszActionName)
        {
            return new InputDigitalActionHandle_t(GetHandle(digitalActionHandles, pszActionName));
        }

        /// <summary>Fills handlesOut (STEAM_INPUT_MAX_COUNT long) with the connected controllers and returns their count.</summary>
        public static int GetConnectedControllers(InputHandle_t[] handlesOut)
        {
            if (handlesOut != null && handlesOut.Length != Constants.STEAM_INPUT_MAX_COUNT)
            {
                throw new ArgumentException("handlesOut must be the same size as Constants.STEAM_INPUT_MAX_COUNT!");
            }
            if (!isInitialized) return 0;
            for (int i = 0; i < controllers.Count; ++i)
            {
                handlesOut[i] = controllers[i].Handle;
            }
            return controllers.Count;
        }

        /// <summary>An action is active on a controller that has an action set activated.</summary>
        public static InputAnalogActionData_t GetAnalogActionData(InputHandle_t inputHandle, InputAnalogActionHandle_t analogActionHandle)
        {
            var data = new InputAnalogActionData_t();
            var controller = FindController(inputHandle);
            var name = FindName(analogActionHandles, analogActionHandle.m_InputAnalogActionHandle);
            if (controller == null || name == null || controller.ActiveActionSet == 0) return data;
            data.bActive = 1;
            if (controller.AnalogActions.TryGetValue(name, out var value))
            {
                data.x = value[0];
                data.y = value[1];
            }
            return data;
        }

        public static InputDigitalActionData_t GetDigitalActionData(InputHandle_t inputHandle, InputDigitalActionHandle_t digitalActionHandle)
        {
            var data = new InputDigitalActionData_t();
            var controller = FindController(inputHandle);
            var name = FindName(digitalActionHandles, digitalActionHandle.m_InputDigitalActionHandle);
            if (controller == null || name == null || controller.ActiveActionSet == 0) return data;
            data.bActive = 1;
            data.bState = (byte)(controller.PressedDigitalActions.Contains(name) ? 1 : 0);
            return data;
        }

        /// <summary>Stand-in only: connects a controller and returns its handle.</summary>
        public static InputHandle_t ConnectController()
        {
            var controller = new Controller { Handle = new InputHandle_t(++lastHandle) };
            controllers.Add(controller);
            return controller.Handle;
        }

        /// <summary>Stand-in only: holds down the named digital action on the controller.</summary>
        public static void PressDigitalAction(InputHandle_t inputHandle, string actionName)
        {
            FindController(inputHandle).PressedDigitalActions.Add(actionName);
        }

        /// <summary>Stand-in only: lets go of the named digital action on the controller.</summary>
        public static void ReleaseDigitalAction(InputHandle_t inputHandle, string actionName)
        {
            FindController(inputHandle).PressedDigitalActions.Remove(actionName);
        }

        /// <summary>Stand-in only: sets the named analog action's value on the controller.</summary>
        public static void SetAnalogAction(InputHandle_t inputHandle, string actionName, float x, float y)
        {
            FindController(inputHandle).AnalogActions[actionName] = new[] { x, y };
        }

        private static ulong GetHandle(Dictionary<string, ulong> handles, string name)
        {
            if (!handles.TryGetValue(name, out var handle))
            {
                handle = ++lastHandle;
                handles.Add(name, handle);
            }
            return handle;
        }

        private static string FindName(Dictionary<string, ulong> handles, ulong handle)
        {
            foreach (var pair in handles)
            {
                if (pair.Value == handle) return pair.Key;
            }
            return null;
        }

        private static Controller FindController(InputHandle_t inputHandle)
        {
            return controllers.Find(controller => controller.Handle.m_InputHandle == inputHandle.m_InputHandle);
        }
    }
}
