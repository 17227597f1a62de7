/*
 * Base for screens that register input actions and turn a held directional pad into repeated
 * input. Active optionally starts a per-frame coroutine and registers with the input manager,
 * while Inactive stops it and unregisters. Derived classes call PressDpad and ReleaseDpad from
 * input callbacks: a press applies the value at once, and while it stays held the coroutine
 * reapplies it after a start delay and then at fixed intervals, refreshing the guide each time.
 * The press handlers and the coroutine share the counters and the current value, and release
 * zeroes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.Localize;
using Object = UnityEngine.Object;         
using System;
using Seldalia.AppCommon.LocalStorage;
using Steamworks;

namespace Seldalia.AppCommon.UserInput
{    
    /// <summary>
    /// ユーザー入力のベースとなるクラス
    /// ズーム等、強く入力しているとき連続入力されているよう認識させる機能有無の切り替えが常にできるように開発すること
    /// </summary>
    public abstract class ABaseUserInputViewer : MonoBehaviour, IUserInputActionModel
    {
        /// <summary>
        /// 長押し時の入力開始までの時間
        /// </summary>
        private const float LongHoldInputStartTime = 0.15f;

        /// <summary>
        /// 長押し時の入力間隔の時間
        /// </summary>
        private const float LongHoldInputInterval = 0.15f;

        /// <summary>
        /// Dpad押下中かどうか
        /// </summary>
        private bool isPushingDpad = false;

        /// <summary>
        /// 現在の長押し入力時間
        /// </summary>
        private float currentLongHoldInputTime = 0f;

        /// <summary>
        /// 現在の長押し入力の入力間隔の時間
        /// </summary>
        private float currentLongHoldInputIntervalTime = 0f;

        /// <summary>
        /// 長押し入力処理中の操作を行うためのコルーチンを保持する対象Coroutine
        /// </summary>
        private Coroutine longHoldInputCoroutine = null;

        /// <summary>
        /// キーガイド表示タイプ
        /// </summary>
        public KeyGuideViewMode KeyGuideViewModeType { get; set; } = KeyGuideViewMode.ShowLatest;

        /// <summary>
        /// 各UserInputActionの配列プロパティー
        /// 派生クラスで指定する必要がある。
        /// </summary>
        public abstract UserInputAction[] UserInputActionArray { get; }

        /// <summary>
        /// 長押し押下処理の判定プロパティー
        /// 派生クラス側で変更する用。
        /// Active、Inactiveの切り替えが視認的に伴わないならば使わないように。
        /// </summary>
        public virtual bool IsLongHoldInputProcess { get; }

        /// <summary>
        /// 長押し入力を有効にするかどうかのプロパティー
        /// 長押し入力が必要ならばプロセスのActiveからInactive切り替え、Inactiveを有効にするフラグを切り替える。
        /// </summary>
        public bool IsEnableLongHoldInput { get; set; }
         
        /// <summary>
        /// 現在のDpadの入力値(long holdのフレーム時に使う用)
        /// </summary>
        protected Vector2 CurrentInputDpadValue { get; private set; }

        /// <summary>
        /// 入力を有効にします
        /// </summary>
        public virtual void Active()
        {
            // IsLongHoldInputProcess is false unless a derived class overrides it, so by default
            // no repeat coroutine runs.
            if (IsLongHoldInputProcess)
            {
                // Only the latest handle is kept, so each Active should be paired with an Inactive
                // before the next.
                this.longHoldInputCoroutine = StartCoroutine(UpdateLongHoldInputProcess());
            }

            SingletonMonoBehaviour<UserInputManager>.Instance.EnableUserInputAction(this);
        }

        /// <summary>
        /// 画面から消えるとき
        /// </summary>
        public virtual void Inactive()
        {
            // The handle is non-null only when Active started the coroutine, so only long-hold
            // viewers have their dpad state released here.
            if (this.longHoldInputCoroutine != null)
            {
                // コルーチンを止めます
                StopCoroutine(this.longHoldInputCoroutine);
                this.longHoldInputCoroutine = null;

                // dpadの押下状態を解除します
                ReleaseDpad();
            }

            SingletonMonoBehaviour<UserInputManager>.Instance.DisableUserInputAction(this);
        }


        /// <summary>
        /// 方向キー長押し処理(Active、Inactiveの切り替えが視認的に伴わないならば使わないように)
        /// </summary>
        private IEnumerator UpdateLongHoldInputProcess()
        {
            while (true)
            {
                // Yielding first makes each pass one frame, starting on the frame after Active.
                yield return null;

                if (this.isPushingDpad == false)
                {
                    continue;
                }

                // IsEnableLongHoldInput defaults to false, so with the coroutine running but the
                // flag off, any press is released on the next frame and CurrentInputDpadValue
                // returns to zero.
                if (IsEnableLongHoldInput == false)
                {
                    // 長押し入力ができないので現在のDpadの押下状態を解除して例外ケース対応として、制御をスキップします
                    ReleaseDpad();
                    continue;
                }

                // 前回処理から経過した相対時間を蓄積
                this.currentLongHoldInputTime += Time.deltaTime;
                // The start counter keeps growing while held and only ReleaseDpad resets it.
                // Example at 0.1 s per frame: frame 1 gives 0.1 and skips, frame 2 gives 0.2 and
                // passes.
                if (this.currentLongHoldInputTime - LongHoldInputStartTime < 0)
                {
                    // 長押し入力が始まるまでの時間に達していない場合、スキップします
                    continue;
                }

                // A false result pauses the repeat without advancing the interval counter.
                if (IsProcessableLongPressHold() == false)
                {
                    // 長押し入力を処理できない場合、スキップします
                    continue;
                }

                // 前回処理から経過した相対時間を蓄積
                this.currentLongHoldInputIntervalTime += Time.deltaTime;
                // Needs strictly more than the interval. Continuing the example: frame 2 sets 0.1
                // and skips, frame 3 reaches 0.2 and fires, so repeats land 0.3 s after the press
                // and every second frame after that.
                if (this.currentLongHoldInputIntervalTime <= LongHoldInputInterval)
                {
                    // 長押し入力中の更新の間隔より少ない場合、スキップします
                    continue;
                }

                // 長押し入力時の時間管理値をリセットして、長押し処理を継続します
                this.currentLongHoldInputIntervalTime = 0;
                // Reapplies the value stored by the latest PressDpad.
                ApplyDpadInputValue();
                SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();
            }
        }

        /// <summary>
        /// 長押し入力時の注意事項があればここで制御(ズーム等)
        /// </summary>
        protected virtual bool IsProcessableLongPressHold()
        {
            return true;
        }

        /// <summary>
        /// 長押し入力時の更新の間隔の時間が経過した場合の種別値ごとの更新・副作用適用処理
        /// </summary>
        protected virtual void ApplyDpadInputValue()
        {
        }

        /// <summary>
        /// 方向キー入力値を初期化（値を渡さないときはこれを使用）
        /// </summary>
        private void ResetLongHoldInputValue()
        {
            this.currentLongHoldInputTime = 0f;
            this.currentLongHoldInputIntervalTime = 0f;

            this.CurrentInputDpadValue = Vector2.zero;
        }


        /// <summary>
        /// dpadを押下します
        /// </summary>
        protected void PressDpad(InputAction.CallbackContext context)
        {
            PressDpad(context.ReadValue<Vector2>());
        }

        /// <summary>
        /// dpadを押下します
        /// </summary>
        protected void PressDpad(Vector2 inputValue)
        {
            // The value is set before applying so the override can read it; the timers are not
            // reset, so a new press while already held keeps the accumulated hold time.
            this.CurrentInputDpadValue = inputValue;
            this.isPushingDpad = true;

            ApplyDpadInputValue();
        }

        /// <summary>
        /// dpadの押下状態を離します
        /// </summary>
        protected void ReleaseDpad()
        {
            this.isPushingDpad = false;

            // Zeroes both counters and the value without calling ApplyDpadInputValue, so the next
            // press goes through the start delay again.
            ResetLongHoldInputValue();
        }

    }
    
}
