/*
 * Bundles one input binding for the user input manager: the action-map entry it targets, the
 * callback to attach, the phase (Started, Performed or Canceled) it attaches to, an optional key
 * for the on-screen key guide, an optional Vector2 callback, and a predicate that says whether the
 * guide should list it. The six constructors cover three choices: with or without a guide key,
 * with or without the Vector2 callback, and a fixed or caller-supplied visibility predicate. Every
 * constructor defaults the phase to Started. All properties have private setters, so after
 * construction only AddExecuteProcess can change an instance, and it does so by chaining further
 * callbacks onto ExecuteProcess.
 */
namespace Seldalia.AppCommon.UserInput
{
    using global::System;
    using UnityEngine;
    using UnityEngine.InputSystem;

    /// <summary>
    /// ユーザー入力のアクション
    /// </summary>
    public class UserInputAction
    {
        /// <summary>
        /// キープロパティ
        /// </summary>
        public UserInputKey TargetKey { get; private set; }

        /// <summary>
        /// 入力のアクションマップ
        /// </summary>
        public UserInputActionMap TargetActionMap { get; private set; }

        /// <summary>
        /// 実行する処理
        /// </summary>
        public Action<InputAction.CallbackContext> ExecuteProcess { get; private set; }

        /// <summary>
        /// 実行する処理（引数付き）
        /// </summary>
        public Action<Vector2> ExecuteProcessVector2 { get; private set; }

        /// <summary>
        /// ユーザー入力のキーガイドを表示するか判定
        /// </summary>
        public Func<bool> IsShowUIAction { get; private set; }

        /// <summary>
        /// 入力のアクションタイプ
        /// </summary>
        public ActionType TargetActionType { get; private set; }

        /// <summary>
        /// キー表示なしアクションのコンストラクタ
        /// </summary>
        /// <param name="targetActionMap"></param>
        /// <param name="executeProcess"></param>
        public UserInputAction(UserInputActionMap targetActionMap, Action<InputAction.CallbackContext> executeProcess, ActionType targetActionType = ActionType.Started)
        {
            // Without a key the guide has nothing to draw, so TargetKey keeps its default value
            // and ExecuteProcessVector2 stays null in this overload.
            this.TargetActionMap = targetActionMap;
            this.ExecuteProcess = executeProcess;
            // A fixed false predicate keeps this action out of the key guide for its whole
            // lifetime.
            this.IsShowUIAction = () => false;
            this.TargetActionType = targetActionType;
        }

        /// <summary>
        /// キー表示なしアクションのコンストラクタ（ベクトル引数付き）
        /// </summary>
        /// <param name="targetActionMap"></param>
        /// <param name="executeProcess"></param>
        /// <param name="executeProcessVector2"></param>
        public UserInputAction(UserInputActionMap targetActionMap, Action<InputAction.CallbackContext> executeProcess, Action<Vector2> executeProcessVector2, ActionType targetActionType = ActionType.Started)
        {
            this.TargetActionMap = targetActionMap;
            this.ExecuteProcess = executeProcess;
            this.ExecuteProcessVector2 = executeProcessVector2;
            // The action stays hidden from the key guide even though a Vector2 callback is
            // supplied.
            this.IsShowUIAction = () => false;
            this.TargetActionType = targetActionType;
        }

        /// <summary>
        /// キー表示ありアクションのコンストラクタ
        /// </summary>
        /// <param name="targetKey"></param>
        /// <param name="executeProcess"></param>
        public UserInputAction(UserInputKey targetKey, UserInputActionMap targetActionMap, Action<InputAction.CallbackContext> executeProcess, ActionType targetActionType = ActionType.Started)
        {
            // This overload leaves ExecuteProcessVector2 null, so any code that reads it must
            // tolerate null.
            this.TargetKey = targetKey;
            this.TargetActionMap = targetActionMap;
            this.ExecuteProcess = executeProcess;
            // A fixed true predicate means the guide always lists this key.
            this.IsShowUIAction = () => true;
            this.TargetActionType = targetActionType;
        }

        /// <summary>
        /// キー表示ありアクションのコンストラクタ（ベクトル引数付き）
        /// </summary>
        /// <param name="targetKey"></param>
        /// <param name="executeProcess"></param>
        /// <param name="executeProcessVector2"></param>
        public UserInputAction(UserInputKey targetKey, UserInputActionMap targetActionMap, Action<InputAction.CallbackContext> executeProcess, Action<Vector2> executeProcessVector2, ActionType targetActionType = ActionType.Started)
        {
            this.TargetKey = targetKey;
            this.TargetActionMap = targetActionMap;
            this.ExecuteProcess = executeProcess;
            this.ExecuteProcessVector2 = executeProcessVector2;
            // The action is always visible in the guide, as in the overload without the Vector2
            // callback.
            this.IsShowUIAction = () => true;
            this.TargetActionType = targetActionType;
        }

        /// <summary>
        /// キー表示を可変的に行うアクションのコンストラクタ
        /// </summary>
        /// <param name="targetKey"></param>
        /// <param name="executeProcess"></param>
        /// <param name="isShowUIAction"></param>
        public UserInputAction(UserInputKey targetKey, UserInputActionMap targetActionMap, Action<InputAction.CallbackContext> executeProcess, Func<bool> isShowUIAction, ActionType targetActionType = ActionType.Started)
        {
            this.TargetKey = targetKey;
            this.TargetActionMap = targetActionMap;
            this.ExecuteProcess = executeProcess;
            // The caller's predicate is stored as given and evaluated later, so visibility can
            // change at run time. Passing null leaves IsShowUIAction null.
            this.IsShowUIAction = isShowUIAction;
            this.TargetActionType = targetActionType;
        }

        /// <summary>
        /// キー表示を可変的に行うアクションのコンストラクタ（ベクトル引数付き）
        /// </summary>
        /// <param name="targetKey"></param>
        /// <param name="executeProcess"></param>
        /// <param name="executeProcessVector2"></param>
        /// <param name="isShowUIAction"></param>
        public UserInputAction(UserInputKey targetKey, UserInputActionMap targetActionMap, Action<InputAction.CallbackContext> executeProcess, Action<Vector2> executeProcessVector2, Func<bool> isShowUIAction, ActionType targetActionType = ActionType.Started)
        {
            this.TargetKey = targetKey;
            this.TargetActionMap = targetActionMap;
            this.ExecuteProcess = executeProcess;
            this.ExecuteProcessVector2 = executeProcessVector2;
            // This overload combines the caller-driven visibility of the previous one with the
            // Vector2 callback.
            this.IsShowUIAction = isShowUIAction;
            this.TargetActionType = targetActionType;
        }

        /// <summary>
        /// 実行する処理の追加
        /// </summary>
        /// <param name="addExecuteProcess">追加する処理</param>
        public void AddExecuteProcess(Action<InputAction.CallbackContext> addExecuteProcess)
        {
            // Uses multicast combination: the added callback runs after the existing ones on every
            // invocation, and adding to a null ExecuteProcess simply yields the added delegate.
            // UserInputManager uses this to fold Any-map callbacks into a Submit action of the
            // same phase.
            this.ExecuteProcess += addExecuteProcess;
        }
    }
}
