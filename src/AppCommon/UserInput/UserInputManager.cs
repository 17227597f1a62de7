/*
 * Tracks which input device the player is using and which set of input callbacks is live. Each
 * frame, Update forwards Steam input first; then, once the key guide has finished fading, it
 * compares mouse and gamepad activity and fires the mouse or gamepad switch event. The listeners
 * registered in Start respond by changing the PlayerInput control scheme, the key guide and cursor
 * visibility. Screens call EnableUserInputAction and DisableUserInputAction to activate an
 * IUserInputActionModel: the previous model is pushed onto a stack and its callbacks are detached
 * from the PlayerInput's current action map, and disabling the active model pops the one beneath
 * and reattaches it. The key guide is refreshed after each change.
 */
namespace Seldalia.AppCommon.UserInput
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using Seldalia.AppCommon.RuntimeDevice;
    using Seldalia.AppCommon.Steam;
    using Seldalia.AppCommon.System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.InputSystem;
    using UnityEngine.Events;

    /// <summary>
    /// Guarantees that a PlayerInput exists on the same GameObject, which Reset then copies into
    /// targetPlayerInput.
    /// </summary>
    [RequireComponent(typeof(PlayerInput))]
    public class UserInputManager : SingletonMonoBehaviourWithCanvas<UserInputManager>
    {
        /// <summary>
        /// コントロールスキーム
        /// ※プロジェクトの「Input Action」内スキームのインデックス順に定義する
        /// </summary>
        private enum ControlScheme
        { 
            None = 0,
            /// <summary>
            /// Only the names reach PlayerInput, not the numbers. The switch listeners pass
            /// ControlScheme.X.ToString(), so "Mouse" and "Gamepad" must match the control scheme
            /// names in the input actions asset.
            /// </summary>
            Mouse = 1,
            Gamepad = 2
        }

        /// <summary>
        /// This is the source of currentActionMap for binding callbacks, and the target of every
        /// control-scheme switch.
        /// </summary>
        [SerializeField]
        private PlayerInput targetPlayerInput;

        [SerializeField]
        private DeactiveInputViewer targetDeactiveInputViewer;


        /// <summary>
        /// The key guide view. Its fade state gates all device switching in Update.
        /// </summary>
        [SerializeField]
        private UserInputGuideListViewer inputGuideViewer;

        /// <summary>
        /// 入力アクションマップのスイッチ切り替え用ディクショナリ
        /// </summary>
        private static readonly Dictionary<UserInputActionMap, UserInputActionMap> actionSwitchMaps = new Dictionary<UserInputActionMap, UserInputActionMap>()
        {
            { UserInputActionMap.Submit, UserInputActionMap.Cancel },
            { UserInputActionMap.Cancel, UserInputActionMap.Submit },
        };

        /// <summary>
        /// Starts as true, so the first mouse activity fires the mouse switch event, while gamepad
        /// activity changes nothing until the mouse has taken over.
        /// </summary>
        public bool IsUsingGamepad { get; private set; } = true;

        // ゲームにフォーカスがあるか
        // 起動時はフォーカスONで初期化
        private bool IsFocus { get; set; } = true;

        /// <summary>
        /// Holds the model whose callbacks are currently attached, or null when none is active.
        /// RemovePlayerInputAction reads this value, so it must be set whenever callbacks are
        /// attached.
        /// </summary>
        private IUserInputActionModel CurrentActiveUserInputActionModel { get; set; }

        /// <summary>
        /// Holds models displaced by EnableUserInputAction; DisableUserInputAction restores them in
        /// last-in, first-out order.
        /// </summary>
        private CustomStack<IUserInputActionModel> UserInputStack { get; set; } = new CustomStack<IUserInputActionModel>();

        /// <summary>
        /// Mouse-mode listeners. They are invoked before IsUsingGamepad is set to false, so while
        /// they run the flag still reads true.
        /// </summary>
        private UnityEvent SwitchedMouseEvent { get; set; } = new UnityEvent();

        private UnityEvent SwitchedGamepadEvent { get; set; } = new UnityEvent();

        private void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset, which fills
            // this field from the required PlayerInput.
            this.targetPlayerInput = GetComponent<PlayerInput>();
        }

        /// <summary>
        /// 入力装置ガイド表示のスプライトアトラスの読み込み
        /// </summary>
        public void LoadInputKeyGuideSpriteAtlas()
        {
            this.inputGuideViewer.LoadSpriteAtlas();
        }

        private void Start()
        {
            // スイッチイベント登録
            this.AddSwitchedGamepadEvent(() =>
            {
                // 入力装置がゲームパッドに切り替わった時にフォーカスしているコンポーネントを除外
                EventSystem.current.SetSelectedGameObject(null);

                // Switching the scheme needs a device to pair with. With no gamepad connected,
                // only the guide and cursor changes below are applied.
                if(Gamepad.current != null)
                {
                    // ゲームパッド入力に切り替え
                    this.targetPlayerInput.SwitchCurrentControlScheme(ControlScheme.Gamepad.ToString(), Gamepad.current);
                }

                // Turns the guide on whenever a gamepad takes over; the mouse listener below hides
                // it again.
                this.inputGuideViewer.SwitchShowing(true);

                // 入力装置がゲームパッドに切り替わった場合にカーソルの表示をオフ
                this.ChangeCursorVisibleToGamepad();
            });

            this.AddSwitchedMouseEvent(() =>
            {
                // Uses the same null guard for the mouse, and the guide is hidden whether or not a
                // mouse is present.
                if (Mouse.current != null)
                {
                    // マウス入力に切り替え
                    this.targetPlayerInput.SwitchCurrentControlScheme(ControlScheme.Mouse.ToString(), Mouse.current);
                }

                this.inputGuideViewer.HideUserInputGuideView();

                // 入力装置がマウスに切り替わった場合にカーソルの表示をオン
                this.ChangeCursorVisibleToMouse();
            });


            // 入力装置がマウスの状態で起動していることがあるのでゲームパッド入力に切り替える
            if (Gamepad.current != null)
            {
                // IsUsingGamepad starts as true, so at startup the PlayerInput is aligned with
                // that state when a gamepad is present. Without a gamepad, the scheme is left as
                // PlayerInput chose it.
                this.targetPlayerInput.SwitchCurrentControlScheme(ControlScheme.Gamepad.ToString(), Gamepad.current);
            }
        }

        private void Update()
        {
            // Steamの入力検知
            SingletonMonoBehaviour<SteamInputManager>.Instance.ApplyUserInput(
                this.CurrentActiveUserInputActionModel
                , () =>
                {
                    // The callback handed to the Steam manager switches to gamepad mode only when
                    // not already in it, so repeated calls do not fire the gamepad event again.
                    if (!this.IsUsingGamepad)
                    {
                        this.SwitchGamepad();
                    }
                });

            // 入力装置ガイドのフェードが完了していなければ切り替えアクションを実行しない
            if (!this.inputGuideViewer.GetFadeCompleted())
            {
                // Steam input above is still handled on this frame; returning here leaves
                // IsUsingGamepad unchanged.
                return;
            }

            // ゲームパッド・マウスどちらの入力が行われたか
            // マウス入力は、位置を検知
            // ゲームパッド入力は、全入力操作を検知

            if (this.IsGamepadUpdated() && this.IsMouseUpdated())
            {
                // Activity on both devices in the same frame is treated as ambiguous: nothing
                // switches, and a later frame decides.
                Debug.Log("デバイスが両方ON");
                return;
            }

            // Gamepad activity matters only while in mouse mode. The early return after switching
            // skips the mouse check for that frame.
            if (!this.IsUsingGamepad && this.IsGamepadUpdated())
            {
                this.SwitchGamepad();
                return;
            }

            // Mouse activity matters only in gamepad mode. The event fires before the flag is
            // cleared.
            if (this.IsUsingGamepad && this.IsMouseUpdated())
            {
                // ゲームパッド不使用を明示する
                Debug.LogFormat("マウスON");
                this.SwitchedMouseEvent.Invoke();
                this.IsUsingGamepad = false;
            }
        }

        // フォーカス状態が変わったが呼ばれた時
        private void OnApplicationFocus(bool isFocus)
        {
            // フォーカスが外れた場合の遷移はPCのみ
            if (!Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                // Non-PC runtimes return before IsFocus is stored, so there it stays true and
                // gamepad detection is never blocked.
                return;
            }

            // While IsFocus is false, IsGamepadUpdated reports no activity, so an unfocused window
            // cannot switch back to gamepad mode.
            this.IsFocus = isFocus;

            // ゲームがフォーカスを失った場合、マウス扱いにする
            if (!isFocus)
            {
                // ゲームパッド不使用を明示する
                Debug.LogFormat("マウスON");
                // Losing focus forces mouse mode even when it is already active, so the mouse
                // listeners run again.
                this.SwitchedMouseEvent.Invoke();
                this.IsUsingGamepad = false;
            }
        }

        private void ChangeCursorVisibleToGamepad()
        {
            // Windowed play keeps the pointer visible even in gamepad mode; only full screen hides
            // it. Non-PC runtimes leave Cursor.visible untouched.
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                // フルスクリーンモード中はマウスポインタを非表示にする
                Cursor.visible = !Screen.fullScreen;
            }
        }

        private void ChangeCursorVisibleToMouse()
        {
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                // マウスポインタ表示要求
                Cursor.visible = true;
            }
        }

        public void SetFadeInTime(float fadeInTime)
        {
            this.inputGuideViewer.SetFadeInTime(fadeInTime);
        }

        public void SetFadeOutTime(float fadeOutTime)
        {
            this.inputGuideViewer.SetFadeOutTime(fadeOutTime);
        }

        public void AddSwitchedMouseEvent(UnityAction swtichedMouseAction)
        {
            // Removal through RemoveSwitchedMouseEvent must pass the same delegate instance that
            // was added here.
            this.SwitchedMouseEvent.AddListener(swtichedMouseAction);
        }

        public void RemoveSwitchedMouseEvent(UnityAction swtichedMouseAction)
        {
            this.SwitchedMouseEvent.RemoveListener(swtichedMouseAction);
        }

        public void AddSwitchedGamepadEvent(UnityAction swtichedGamepadAction)
        {
            this.SwitchedGamepadEvent.AddListener(swtichedGamepadAction);
        }

        public void RemoveSwitchedGamepadEvent(UnityAction swtichedGamepadAction)
        {
            this.SwitchedGamepadEvent.RemoveListener(swtichedGamepadAction);
        }
        
        /// <summary>
        /// Attaches every callback in the adjusted list to the matching action in the PlayerInput's
        /// current action map, then records the model as active. Example: a Submit action with
        /// ActionType.Performed has its ExecuteProcess added to the performed event of the action
        /// named "Submit".
        /// </summary>
        private void AddPlayerInputAction(IUserInputActionModel targetUserInputActionModel)
        {
            List<UserInputAction> userInputActionList = this.AdjustUserInputActionList(targetUserInputActionModel);

            // Actions are looked up by the enum name of their UserInputActionMap, so every value a
            // model uses must name an action in this map.
            InputActionMap targetActionMap = this.targetPlayerInput.currentActionMap;

            foreach (UserInputAction userInput in userInputActionList)
            {
                // マップの取得
                string actionMap;

                // 条件に応じて入力マップをスイッチする
                if (this.IsPS4CircleEnter() && actionSwitchMaps.ContainsKey(userInput.TargetActionMap))
                {
                    actionMap = actionSwitchMaps[userInput.TargetActionMap].ToString();
                }
                else
                {
                    actionMap = userInput.TargetActionMap.ToString();
                }

                // 入力アクションのタイプに応じて処理をスイッチ
                switch (userInput.TargetActionType)
                {
                    case ActionType.Started:
                        targetActionMap[actionMap].started += userInput.ExecuteProcess;
                        break;
                    case ActionType.Performed:
                        targetActionMap[actionMap].performed += userInput.ExecuteProcess;
                        break;
                    case ActionType.Canceled:
                        targetActionMap[actionMap].canceled += userInput.ExecuteProcess;
                        break;
                    // An unrecognised phase is logged and its callback is not attached; the loop
                    // moves on to the next entry.
                    default:
                        Debug.LogErrorFormat("設定したいユーザー入力のアクションタイプが設定されていません：{0}",userInput.TargetActionMap.ToString());
                        break;
                }

                // The log shows the requested map, not the swapped name that was actually used.
                Debug.LogFormat("入力を設定 マップ:{0} タイプ:{1}", userInput.TargetActionMap.ToString(), userInput.TargetActionType.ToString());
            }

            // ユーザー入力がLongHold型の場合はLongHold設定を有効にする
            if (targetUserInputActionModel.IsLongHoldInputProcess)
            {
                // Only models that declare a long-hold process get this flag set;
                // RemovePlayerInputAction clears it again.
                targetUserInputActionModel.IsEnableLongHoldInput = true;
            }

            // This is set last, so RemovePlayerInputAction later finds this model and detaches the
            // same callbacks.
            this.CurrentActiveUserInputActionModel = targetUserInputActionModel;
        }

        private void RemovePlayerInputAction()
        {
            // Mirrors AddPlayerInputAction for the active model, resolving the same names and
            // phases so that each -= targets the event that += used. It requires a non-null active
            // model, and both callers check this before calling it.
            List<UserInputAction> userInputActionList = this.AdjustUserInputActionList(this.CurrentActiveUserInputActionModel);

            InputActionMap targetActionMap = this.targetPlayerInput.currentActionMap;

            foreach (UserInputAction userInput in userInputActionList)
            {
                // マップの取得
                string actionMap;

                // 条件に応じて入力マップをスイッチする
                if (this.IsPS4CircleEnter() && actionSwitchMaps.ContainsKey(userInput.TargetActionMap))
                {
                    actionMap = actionSwitchMaps[userInput.TargetActionMap].ToString();
                }
                else
                {
                    actionMap = userInput.TargetActionMap.ToString();
                }

                // 入力アクションのタイプに応じて処理をスイッチ
                switch (userInput.TargetActionType)
                {
                    case ActionType.Started:
                        targetActionMap[actionMap].started -= userInput.ExecuteProcess;
                        break;
                    case ActionType.Performed:
                        targetActionMap[actionMap].performed -= userInput.ExecuteProcess;
                        break;
                    case ActionType.Canceled:
                        targetActionMap[actionMap].canceled -= userInput.ExecuteProcess;
                        break;
                    default:
                        Debug.LogErrorFormat("設定したいユーザー入力のアクションタイプが設定されていません：{0}", userInput.TargetActionMap.ToString());
                        break;
                }

                Debug.LogFormat("入力を削除 マップ:{0} タイプ:{1}", userInput.TargetActionMap.ToString(), userInput.TargetActionType.ToString());
            }

            // ユーザー入力がLongHold型の場合はLongHold設定を無効にする
            if (this.CurrentActiveUserInputActionModel.IsLongHoldInputProcess)
            {
                this.CurrentActiveUserInputActionModel.IsEnableLongHoldInput = false;
            }

            // Left null. Callers either attach a new model straight afterwards or leave no input
            // active.
            this.CurrentActiveUserInputActionModel = null;
        }

        /// <summary>
        /// 処理が停止する可能性がある場合に意図的にユーザー入力不可を伝えための可視化
        /// </summary>
        public void EnableInputViewer()
        {
            this.targetDeactiveInputViewer.Inactive();
        }

        /// <summary>
        /// 処理が停止した場合にユーザー入力不可の可視化を切る
        /// </summary>
        public void DisableInputViewer()
        {
            this.targetDeactiveInputViewer.Active();
        }

        /// <summary>
        /// ユーザー入力の可能化
        /// </summary>
        public void EnableUserInputAction(IUserInputActionModel targetUserInputActionModel)
        {
            // 現在ユーザー入力が設定されているか確認
            if (this.CurrentActiveUserInputActionModel != null)
            {
                // 現在の設定先がターゲットと同じ場合
                if (this.CurrentActiveUserInputActionModel.Equals(targetUserInputActionModel))
                {
                    // Deactiveが要求された時に復元しやすくするためダミーを追加する
                    this.UserInputStack.Push(targetUserInputActionModel);
                    // Pushing a copy means repeated enables need matching disables. Example: after
                    // Enable(A) twice, A is active and A is on the stack once. The first
                    // Disable(A) detaches A, pops the copy and reattaches A; only the second
                    // Disable(A) leaves no model active.
                    return;
                }

                // すでに入力で使用されているアクションマップを止める
                this.UserInputStack.Push(this.CurrentActiveUserInputActionModel);

                // The old model is pushed before detaching, and detaching must finish before
                // AddPlayerInputAction replaces the active model, because RemovePlayerInputAction
                // reads it.
                this.RemovePlayerInputAction();
            }

            // Reached directly when nothing was active, so the first enable pushes nothing onto
            // the stack.
            this.AddPlayerInputAction(targetUserInputActionModel);

            Debug.LogFormat("ユーザー入力を設定しました：{0}", targetUserInputActionModel.ToString());

            // キーガイドを設定されたユーザー入力のものへ更新
            this.UpdateUserInputGuideView();
        }

        /// <summary>
        /// 指定されたユーザー入力の無効化
        /// </summary>
        public void DisableUserInputAction(IUserInputActionModel targetUserInputActionModel)
        {
            if (this.CurrentActiveUserInputActionModel == null)
            {
                // With nothing active, there is nothing to detach or restore.
                return;
            }

            if (targetUserInputActionModel != this.CurrentActiveUserInputActionModel)
            {
                // A model that is only waiting on the stack is handed to the stack's Remove, and
                // the live bindings and key guide are left as they are.
                this.UserInputStack.Remove(targetUserInputActionModel);
                return;
            }

            Debug.LogFormat("ユーザー入力を削除します：{0}", this.CurrentActiveUserInputActionModel.ToString());

            this.RemovePlayerInputAction();

            if (this.UserInputStack.Count > 0)
            {
                // The model beneath becomes active again and its callbacks are reattached.
                this.AddPlayerInputAction(this.UserInputStack.Pop());
            }
            else
            {
                // With an empty stack, no input stays active, and the guide update below returns
                // early because the active model is null.
                Debug.LogWarning("スタックされているユーザー入力がありません");
            }

            // キーガイドを設定されたユーザー入力のものへ更新
            this.UpdateUserInputGuideView();
        }

        /// <summary>
        /// キーガイドの更新
        /// </summary>
        public void UpdateUserInputGuideView()
        {
            if (this.CurrentActiveUserInputActionModel == null)
            {
                return;
            }

            // 表示設定が「常に直近のユーザー入力」の場合はキーガイドを新たに表示しない
            if (this.CurrentActiveUserInputActionModel.KeyGuideViewModeType == KeyGuideViewMode.ShowLatest)
            {
                // ShowLatest models leave the guide as it currently is.
                return;
            }

            // The guide is built from the model's own action array, not the adjusted list, so
            // Submit actions appended by AdjustUserInputActionList never appear in it.
            this.inputGuideViewer.UpdateView(this.CurrentActiveUserInputActionModel.UserInputActionArray);
        }

        /// <summary>
        /// キーガイドの表示
        /// </summary>
        public void ShowUserInputGuideView()
        {
            // Showing the guide requires both gamepad mode and the viewer's pad-display flag; in
            // mouse mode this call does nothing.
            if (!this.IsUsingGamepad || !this.inputGuideViewer.IsShowingByPad)
            {
                return;
            }

            this.inputGuideViewer.ShowUserInputGuideView();
        }

        /// <summary>
        /// キーガイドを即時非表示
        /// ※画面遷移の際に利用
        /// </summary>
        public void HideUserInputGuideViewImmediately()
        {
            this.inputGuideViewer.HideUserInputGuideViewImmediately();
        }

        /// <summary>
        /// キーガイドの表示ON・OFFの切り替え
        /// ※設定画面内での表示設定時のみ利用
        /// </summary>
        public void SwitchShowUserInputGuideView()
        {
            this.inputGuideViewer.SwitchShowing(!this.inputGuideViewer.IsShowingByPad);
        }

        public void ResetIsShowingByPad()
        {
            this.inputGuideViewer.ResetIsShowingByPad();
        }

        /// <summary>
        /// 特定条件下でキーマップを入れ替える処理で利用
        /// </summary>
        public bool IsPS4CircleEnter()
        {
            // Always false, so both binding methods bind Submit and Cancel under their own names.
            return false;
        }

        /// <summary>
        /// マウスが入力されたかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsMouseUpdated()
        {
            var mouseUpdated = false;

            if (Mouse.current != null)
            {
                // キー入力を検知
                mouseUpdated |= Mouse.current.allControls.Any(control =>
                {
                    // Any pressed mouse button counts as activity. Non-button controls, such as
                    // position, fail this type test and are skipped.
                    if (control is UnityEngine.InputSystem.Controls.ButtonControl button)
                    {
                        return button.isPressed;
                    }

                    return false;
                });

                // ホイール入力を検知
                mouseUpdated |= Mouse.current.scroll.ReadValue() != Vector2.zero;

                // 動きの検証

                var prevPosition = Mouse.current.position.ReadValueFromPreviousFrame();
                var currentPosition = Mouse.current.position.ReadValue();

                var threshold = 10f;
                var amount = (prevPosition - currentPosition).magnitude;
                // Movement counts only when it exceeds 10 units between frames. Example: (100,100)
                // to (106,108) moves exactly 10 and is ignored, while (100,100) to (112,100) moves
                // 12 and counts.
                var isUpdated = amount > threshold;

                if (isUpdated)
                {
                    Debug.LogFormat("IsMousePositionUpdate => prevPosition : {0}, currentPosition : {1}", prevPosition, currentPosition);

                    // A large move is still rejected if either position is exactly zero. Example:
                    // (0,0) to (640,360) passes the threshold but is not counted.
                    isUpdated = prevPosition != Vector2.zero && currentPosition != Vector2.zero;

                    Debug.LogFormat("IsMousePositionUpdate is {0}", isUpdated.ToString());
                }

                // The button, scroll and movement checks are ORed, so any one of them reports
                // mouse activity.
                mouseUpdated |= isUpdated;
            }

            return mouseUpdated;
        }

        /// <summary>
        /// ゲームパッドからの入力かどうか
        /// </summary>
        /// <returns>入力の有無</returns>
        public bool IsGamepadUpdated()
        {
            // While the window is unfocused, gamepad input is ignored entirely.
            if (this.IsFocus && Gamepad.current != null)
            {
                return Gamepad.current.allControls.Any(control =>
                {
                    // Any actuated control counts as activity, including sticks and triggers as
                    // well as buttons.
                    return control.IsActuated();
                });
            }

            return false;
        }

        private void SwitchGamepad()
        {
            Debug.LogFormat("ゲームパッドON");
            // The event fires before IsUsingGamepad becomes true, so listeners still see the
            // mouse-mode value.
            this.SwitchedGamepadEvent.Invoke();
            this.IsUsingGamepad = true;
        }

        /// <summary>
        /// 入力アクションを調整する（例えば常にアクションなど）
        /// </summary>
        /// <param name="targetUserInputActionModel"></param>
        /// <returns></returns>
        private List<UserInputAction> AdjustUserInputActionList(IUserInputActionModel targetUserInputActionModel)
        {
            // Copying the array keeps appended entries out of the model's own array. However,
            // merged callbacks do change the Submit action objects that the model shares.
            List<UserInputAction> adjustedList = new List<UserInputAction>(targetUserInputActionModel.UserInputActionArray);

            // 常にマップの入力
            UserInputAction[] actionAnyArray = adjustedList
                .Where(userInput => userInput.TargetActionMap == UserInputActionMap.Any)
                .ToArray();

            // 決定の入力 → ActionTypeからユーザー入力の辞書を作成
            Dictionary<ActionType, UserInputAction> actionSubmitDictionary = adjustedList
                .Where(userInput => userInput.TargetActionMap == UserInputActionMap.Submit)
                .ToDictionary(userInput => userInput.TargetActionType, userInput => userInput);

            // 常にマップの入力を調整
            foreach (UserInputAction action in actionAnyArray)
            {
                // Every Any action is also routed through Submit. Example: with Any/Started X and
                // Submit/Performed Y, there is no Submit/Started entry, so a new Submit/Started
                // action running X is appended; an Any/Performed Z would instead be chained onto
                // Y. Two Submit actions with the same phase would make ToDictionary throw, so a
                // model can hold at most one Submit action per phase.
                UserInputAction submitAction;

                // 決定アクションにActionTypeからアクションを追加
                if (actionSubmitDictionary.TryGetValue(action.TargetActionType, out submitAction))
                {
                    submitAction.AddExecuteProcess(action.ExecuteProcess);
                }
                else
                {
                    submitAction = new UserInputAction(UserInputActionMap.Submit, action.ExecuteProcess, action.TargetActionType);

                    adjustedList.Add(submitAction);
                }
            }

            // The Any actions themselves stay in the list and are still bound under the "Any"
            // name.
            return adjustedList;
        }
    }
}
