/*
 * Reads Steam Input controllers and turns their input into calls on the active input action model.
 * SteamInputInit looks up action handles by enum name and allocates per-controller state.
 * ApplyUserInput then polls each connected controller, compares each button and analog with its
 * value from the previous call to detect presses and releases, and fires the matching
 * UserInputAction. Buttons mapped to Navigate are merged into one vector across all controllers.
 * Any active input fires the model's Any action, if it has one, and the gamepad-switch callback.
 */
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Steamworks;
using System;
using System.Linq;
using UnityEngine;

namespace Seldalia.AppCommon.Steam
{
    public class SteamInputManager : SingletonMonoBehaviour<SteamInputManager>
    {
        /// <summary>
        /// Member names are passed as strings to GetDigitalActionHandle, so they must match the
        /// digital action names in the Steam Input configuration. None is -1 so that the first real
        /// member is 0 and Max equals the member count.
        /// </summary>
        private enum SteamInputButton
        {
            None = -1,
            pad_l_up,
            pad_l_down,
            pad_l_left,
            pad_l_right,
            pad_r_up,
            pad_r_down,
            pad_r_left,
            pad_r_right,

            pad_c_right,
            pad_c_left,

            pad_l_shoulder,
            pad_r_shoulder,
            pad_l_thumb,
            pad_r_thumb,
            Max
        }
        /// <summary>
        /// False until SteamInputInit succeeds; ApplyUserInput does nothing while it is false.
        /// </summary>
        private bool InputInitialized { get; set; }
        private InputHandle_t[] InputHandleArray { get; set; }
        /// <summary>
        /// This action set is activated on every connected controller on each poll. The property is
        /// serialized, so the inspector value overrides this default.
        /// </summary>
        [field: SerializeField] private string ActionSetName { get; set; } = "fnr_controls";
        private InputAnalogActionHandle_t[] AnalogActionHandleArray { get; set; }
        /// <summary>
        /// Names are looked up as analog action strings, like the button enum, with Max as the
        /// count.
        /// </summary>
        private enum SteamInputAnalog
        {
            None = -1,
            left_analog_controls,
            right_analog_controls,
            pad_l_trigger,
            pad_r_trigger,
            Max
        }

        private InputDigitalActionHandle_t[] DigitalActionHandleArray { get; set; }
        /// <summary>
        /// Indexed as [controller slot][action]. They hold the values from the previous
        /// ApplyUserInput call for edge detection.
        /// </summary>
        private Vector2[][] AnalogInputValueArray { get; set; }
        private float[][] ButtonInputValueArray { get; set; }
        /// <summary>
        /// The Navigate vector from the last call that saw an active Navigate button; it is shared
        /// by all controllers.
        /// </summary>
        private Vector2 PrevNavigateInputValue { get; set; }

        public void SteamInputInit()
        {
            InputInitialized = SteamInput.Init(false);
            Debug.Log("SteamInput.Init() - " + InputInitialized.ToString());

            // Allocated before the success check, so the handle array exists even when Steam Input
            // failed to start.
            InputHandleArray = new InputHandle_t[Constants.STEAM_INPUT_MAX_COUNT];
            if (!InputInitialized) return;
            SteamInput.EnableDeviceCallbacks();

            AnalogActionHandleArray = new InputAnalogActionHandle_t[(int)SteamInputAnalog.Max];
            for (int i = 0; i < (int)SteamInputAnalog.Max; ++i)
            {
                var targetAnalog = (SteamInputAnalog)i;
                // Example: left_analog_controls is index 0, and its handle comes from the string
                // "left_analog_controls".
                AnalogActionHandleArray[i] = SteamInput.GetAnalogActionHandle(targetAnalog.ToString());
            }

            DigitalActionHandleArray = new InputDigitalActionHandle_t[(int)SteamInputButton.Max];
            for (int i = 0; i < (int)SteamInputButton.Max; ++i)
            {
                var targetButton = (SteamInputButton)i;
                DigitalActionHandleArray[i] = SteamInput.GetDigitalActionHandle(targetButton.ToString());
            }

            // One row per possible controller slot, each row sized to match the handle arrays and
            // starting at zero.
            AnalogInputValueArray = new Vector2[Constants.STEAM_INPUT_MAX_COUNT][];
            ButtonInputValueArray = new float[Constants.STEAM_INPUT_MAX_COUNT][];

            for (int i = 0; i < Constants.STEAM_INPUT_MAX_COUNT; ++i)
            {
                AnalogInputValueArray[i] = new Vector2[AnalogActionHandleArray.Length];
                for (int j = 0; j < AnalogActionHandleArray.Length; ++j)
                {
                    AnalogInputValueArray[i][j] = new Vector2();
                }

                ButtonInputValueArray[i] = new float[DigitalActionHandleArray.Length];
                for (int j = 0; j < DigitalActionHandleArray.Length; ++j)
                {
                    ButtonInputValueArray[i][j] = 0;
                }
            }
        }
        /// <summary>
        /// Meant to be called repeatedly, since each call compares against the previous one and a
        /// press is reported on the first call that sees it. Returns early before init or when
        /// there is no active model.
        /// </summary>
        public void ApplyUserInput(IUserInputActionModel currentActiveUserInputActionModel, Action switchGamepadAction)
        {
            if (!InputInitialized) return;
            if (currentActiveUserInputActionModel == null) return;
            // Fills InputHandleArray, and only its first numConnectedControllers entries are read
            // below. History is kept by position in this list, not by controller identity.
            var numConnectedControllers = SteamInput.GetConnectedControllers(InputHandleArray);

            bool isAnyInput = false;
            // These accumulate across all controllers in this call.
            bool isNavigateInput = false;
            var navigateInputValue = new Vector2();
            for (int i = 0; i < numConnectedControllers; ++i)
            {
                var actionSetHandle = SteamInput.GetActionSetHandle(ActionSetName);
                SteamInput.ActivateActionSet(InputHandleArray[i], actionSetHandle);
                for (int j = 0; j < (int)SteamInputAnalog.Max; ++j)
                {
                    var analogActionData = SteamInput.GetAnalogActionData(InputHandleArray[i], AnalogActionHandleArray[j]);
                    var currentInputValue = new Vector2(analogActionData.x, analogActionData.y);
                    var isActive = Convert.ToBoolean(analogActionData.bActive);
                    var targetAnalog = (SteamInputAnalog)j;
                    if (isActive)
                    {
                        // Counts toward the Any action even when the analog has no mapping.
                        isAnyInput |= currentInputValue != Vector2.zero;
                        var userInputActionMapArray = GetCorrespondingUserInputActionMapArrayForAnalog(targetAnalog);
                        if (!userInputActionMapArray.Any()) continue;
                        var userInputAction = GetCorrespondingUserInputAction(currentActiveUserInputActionModel, userInputActionMapArray);
                        if (userInputAction == null) continue;

                        // Only x is compared, collapsed to 0 or 1. A trigger at 0.3 after 0 gives
                        // 1 after 0, which passes Started once; staying at 0.8 gives 1 after 1,
                        // which does not.
                        var prevAnalogAbsValue = Mathf.Abs(AnalogInputValueArray[i][j].x) > 0 ? 1f : 0f;
                        var analogAbsValue = Mathf.Abs(currentInputValue.x) > 0 ? 1f : 0f;
                        var isPerformed = IsValidInput(analogAbsValue, prevAnalogAbsValue, userInputAction.TargetActionType);
                        // Stored after the test, and only for active, mapped analogs, so the next
                        // call compares against this value.
                        AnalogInputValueArray[i][j] = currentInputValue;
                        if (isPerformed)
                        {
                            // Passes a default callback context, since no Input System callback
                            // exists here.
                            userInputAction.ExecuteProcess?.Invoke(default);
                        }
                    }
                }

                for (int j = 0; j < (int)SteamInputButton.Max; ++j)
                {
                    var digitalActionData = SteamInput.GetDigitalActionData(InputHandleArray[i], DigitalActionHandleArray[j]);
                    bool buttonValue = Convert.ToBoolean(digitalActionData.bState);
                    bool isActive = Convert.ToBoolean(digitalActionData.bActive);
                    var targetButton = (SteamInputButton)j;
                    if (isActive)
                    {
                        isAnyInput |= buttonValue;
                        var userInputActionMapArray = GetCorrespondingUserInputActionMapArrayForButton(targetButton);
                        if (!userInputActionMapArray.Any()) continue;
                        var userInputAction = GetCorrespondingUserInputAction(currentActiveUserInputActionModel, userInputActionMapArray);
                        if (userInputAction == null) continue;

                        // Navigate buttons are not edge-tested one by one; they only build
                        // navigateInputValue.
                        if (!userInputActionMapArray.Contains(UserInputActionMap.Navigate))
                        {
                            float currentInputValue = buttonValue ? 1 : 0;
                            bool isPerformed = IsValidInput(currentInputValue, ButtonInputValueArray[i][j], userInputAction.TargetActionType);
                            ButtonInputValueArray[i][j] = currentInputValue;
                            if (isPerformed)
                            {
                                userInputAction.ExecuteProcess?.Invoke(default);
                            }
                        }
                        else
                        {
                            isNavigateInput = true;
                            // Later buttons overwrite earlier ones on the same axis. With left and
                            // right both held, right is checked after left and leaves x = 1. A
                            // released button leaves the axis as it was.
                            switch (targetButton)
                            {
                                case SteamInputButton.pad_l_up:
                                    navigateInputValue.y = buttonValue ? 1 : navigateInputValue.y;
                                    break;
                                case SteamInputButton.pad_l_down:
                                    navigateInputValue.y = buttonValue ? -1 : navigateInputValue.y;
                                    break;
                                case SteamInputButton.pad_l_right:
                                    navigateInputValue.x = buttonValue ? 1 : navigateInputValue.x;
                                    break;
                                case SteamInputButton.pad_l_left:
                                    navigateInputValue.x = buttonValue ? -1 : navigateInputValue.x;
                                    break;
                            }
                        }
                    }
                }
            }
            // Runs only when an active button mapped to a Navigate action in the model was seen,
            // so PrevNavigateInputValue keeps its old value on other calls.
            if (isNavigateInput)
            {
                var userInputActionArray = currentActiveUserInputActionModel.UserInputActionArray.Where(userInputAction => userInputAction.TargetActionMap == UserInputActionMap.Navigate);
                foreach (var userInputAction in userInputActionArray)
                {
                    if (userInputAction == null) continue;
                    // Fires if either axis passes the test; for example, y going from 0 to 1 under
                    // Started sends (0, 1) to ExecuteProcessVector2.
                    var navigateIsPerformed = IsValidInput(navigateInputValue.y, PrevNavigateInputValue.y, userInputAction.TargetActionType) |
                                              IsValidInput(navigateInputValue.x, PrevNavigateInputValue.x, userInputAction.TargetActionType);
                    if (navigateIsPerformed)
                    {
                        userInputAction.ExecuteProcessVector2?.Invoke(navigateInputValue);
                    }
                }
                PrevNavigateInputValue = navigateInputValue;
            }
            if (isAnyInput)
            {
                // Fires on every call that has input, not only when input begins, and only for the
                // first Any action in the model.
                currentActiveUserInputActionModel.UserInputActionArray.Where(userInputAction => userInputAction.TargetActionMap == UserInputActionMap.Any).FirstOrDefault()?.ExecuteProcess?.Invoke(default);
                switchGamepadAction?.Invoke();
            }
        }

        /// <summary>
        /// Returns the first action in the model whose map is in the given array, or null.
        /// </summary>
        private UserInputAction GetCorrespondingUserInputAction(IUserInputActionModel currentActiveUserInputActionModel, UserInputActionMap[] userInputActionMapArray)
        {
            return currentActiveUserInputActionModel.UserInputActionArray.Where(userInputAction => userInputActionMapArray.Contains(userInputAction.TargetActionMap)).FirstOrDefault();
        }

        /// <summary>
        /// Triggers map to the skip actions. Other analogs yield a one-element array holding the
        /// enum's default value.
        /// </summary>
        private UserInputActionMap[] GetCorrespondingUserInputActionMapArrayForAnalog(SteamInputAnalog steamInputAnalog)
        {
            switch (steamInputAnalog)
            {
                case SteamInputAnalog.pad_l_trigger:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.SkipPrevious,
                    };
                case SteamInputAnalog.pad_r_trigger:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.SkipNext,
                    };
                default:
                    return new UserInputActionMap[] { default };
            }
        }

        /// <summary>
        /// The left pad directions all map to Navigate. The right pad buttons, shoulders and thumbs
        /// each map to one action.
        /// </summary>
        private UserInputActionMap[] GetCorrespondingUserInputActionMapArrayForButton(SteamInputButton steamInputButton)
        {
            switch (steamInputButton)
            {
                case SteamInputButton.pad_l_up:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Navigate
                    };
                case SteamInputButton.pad_l_down:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Navigate
                    };
                case SteamInputButton.pad_l_left:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Navigate
                    };
                case SteamInputButton.pad_l_right:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Navigate
                    };

                case SteamInputButton.pad_r_up:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.KeyGuide
                    };
                case SteamInputButton.pad_r_down:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Submit
                    };
                case SteamInputButton.pad_r_left:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Export
                    };
                case SteamInputButton.pad_r_right:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Cancel
                    };

                case SteamInputButton.pad_l_shoulder:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Previous,
                    };
                case SteamInputButton.pad_r_shoulder:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Next,
                    };
                case SteamInputButton.pad_l_thumb:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.Mute,
                    };
                case SteamInputButton.pad_r_thumb:
                    return new UserInputActionMap[]
                    {
                        UserInputActionMap.ScreenMode,
                    };
                default:
                    return new UserInputActionMap[] { default };
            }
        }
        /// <summary>
        /// Edge test on values expected to be 0 or ±1. Started is true when the value becomes ±1
        /// from 0: 1 after 0 is true, 1 after 1 is false, and 0.5 after 0 is false.
        /// </summary>
        private bool IsValidInput(float currentInputValue, float prevInputValue, ActionType actionTypeValue)
        {
            switch (actionTypeValue)
            {
                case ActionType.Started:
                    return currentInputValue != 0 && Math.Abs(currentInputValue) == 1 && prevInputValue == 0;
                case ActionType.Performed:
                    return currentInputValue != 0 && ((Math.Abs(currentInputValue) == 1 && prevInputValue == 0) | (currentInputValue == 0 && Math.Abs(prevInputValue) == 1));
                case ActionType.Canceled:
                    // Canceled is true on release, meaning 0 after 1 or after -1.
                    return currentInputValue == 0 && Math.Abs(prevInputValue) == 1;
                default:
                    return false;
            }
        }
    }
}
