/*
 * Routes the soundtrack list screen's input actions to callbacks handed in through Init, and keeps
 * a cursor image lined up over the currently selected list entry. UserInputActionArray binds each
 * input action to a private handler, and most handlers just invoke one stored delegate. D-pad
 * input reaches this class through two base-class overrides: IsProcessableLongPressHold stops
 * long-hold repeats at either end of the list, and ApplyDpadInputValue turns the vertical axis
 * into a selection change and the horizontal axis into a volume change. Every handler calls its
 * delegate directly, so Init must run before any input arrives.
 */
using System;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Seldalia.FS03Common.RuntimeData;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Seldalia.FS03Common.Soundtrack {
	public class SoundtrackListInputViewer : ABaseUserInputViewer {
		/// <summary>
		/// Set to true, which opts this viewer into long-hold processing;
		/// IsProcessableLongPressHold below decides when a held direction may keep acting.
		/// </summary>
		public override bool IsLongHoldInputProcess { get; } = true;
		
		/// <summary>
		/// The highlight that MoveCursorUI resizes over the selected entry; it is shown again after
		/// every move.
		/// </summary>
		[SerializeField]
		private Image cursorImage;
		
		
		public override UserInputAction[] UserInputActionArray
		{
			get
			{
				// A new array is built on each read. Navigate is bound three times: a performed
				// vertical press goes to PressDpad, cancel goes to ReleaseDpad, and a started
				// horizontal press gets empty handlers. Export is only offered when the runtime is
				// not Xbox.
				return new UserInputAction[]
				{
					new UserInputAction(UserInputKey.Submit, UserInputActionMap.Submit, PlaySoundtrack, ActionType.Started),
					new UserInputAction(UserInputKey.Previous, UserInputActionMap.Previous, CuePlayingSoundtrack, ActionType.Started),
					new UserInputAction(UserInputKey.Next, UserInputActionMap.Next, PlayNextSoundtrack, ActionType.Started),
					new UserInputAction(
						UserInputKey.Vertical, UserInputActionMap.Navigate, PressDpad, PressDpad, ActionType.Performed),
					new UserInputAction(UserInputActionMap.Navigate, (_ => ReleaseDpad()), (_ => ReleaseDpad()), ActionType.Canceled),
					new UserInputAction(UserInputKey.SkipPrevious, UserInputActionMap.SkipPrevious, SkipPreviousSoundtrack, ActionType.Performed),
					new UserInputAction(UserInputActionMap.SkipNext, SkipNextSoundtrack, ActionType.Performed),
					new UserInputAction(UserInputKey.Horizontal, UserInputActionMap.Navigate,(_ => { }), (_ => { }),ActionType.Started),
					new UserInputAction(UserInputKey.Mute, UserInputActionMap.Mute, ChangeMute, ActionType.Started),
					new UserInputAction(UserInputKey.KeyGuide, UserInputActionMap.KeyGuide, SwitchSoundtrackVisibility, ActionType.Started),
					new UserInputAction(UserInputActionMap.ScrollWheel, ScrollList, ActionType.Started),
					new UserInputAction(
						UserInputActionMap.Any, ShowUserInputGuideListView,ActionType.Started),
					new UserInputAction(
						UserInputKey.Cancel, UserInputActionMap.Cancel, TransitionToTopScene, ActionType.Started),
					new UserInputAction(UserInputKey.Export, UserInputActionMap.Export, ExportSoundtrack,
						() => !Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnXbox(),
						ActionType.Started),
					new UserInputAction(UserInputActionMap.MouseUpdate, ShowSoundPlayInfoUI,ActionType.Performed),
				};
			}
		}
		
		
		/// <summary>
		/// Each delegate below is assigned once in Init and called by the matching handler or d-pad
		/// method; none is null-checked.
		/// </summary>
		private Func<RectTransform> GetCurrentViewObjectTransformAction { get; set; }
		private Action SelectPreviousSoundtrackViewAction { get; set; }
		private Action SelectNextSoundtrackViewAction { get; set; }
		private Action UpSoundVolumeAction { get; set; }
		private Action DownSoundVolumeAction { get; set; }
		private Action PlaySoundtrackAction { get; set; }
		private Action CuePlayingSoundtrackAction { get; set; }
		private Action PlayNextSoundtrackAction { get; set; }
		private Action ChangeMuteAction { get; set; }
		private Action<float> ScrollAction { get; set; }
		private Action SwitchSoundtrackVisibilityAction { get; set; }
		private Action ExportSoundtrackAction { get; set; }
		private Action SkipPreviousSoundtrackAction { get; set; }
		private Action SkipNextSoundtrackAction { get; set; }
		private Action UpdatePlayingCursorUIAction { get; set; }
		private Action UpdateSelectedImageAction { get; set; }
		private Action TransitionToTopSceneAction { get; set; }
		private Action ShowSoundPlayInfoUIAction { get; set; }
		/// <summary>
		/// Used as the end-of-list test that mirrors the index-0 check in
		/// IsProcessableLongPressHold.
		/// </summary>
		private Func<bool> IsSelectedMaxSoundtrackIndexAction { get; set; }
		
		
		public void Init(
			Func<RectTransform> getCurrentViewObjectTransformAction,
			Action selectPreviousSoundtrackViewAction,
			Action selectNextSoundtrackViewAction,
			Action upSoundVolumeAction,
			Action downSoundVolumeAction,
			Action playSoundtrackAction,
			Action cuePlayingSoundtrackAction,
			Action playNextSoundtrackAction,
			Action changeMuteAction,
			Action<float> scrollAction,
			Action switchSoundtrackVisibilityAction,
			Action exportSoundtrackAction,
			Action skipPreviousSoundtrackAction,
			Action skipNextSoundtrackAction,
			Action updatePlayingCursorUIAction,
			Action updateSelectedImageAction,
			Action transitionToTopSceneAction,
			Action showSoundPlayInfoUIAction,
			Func<bool> isSelectedMaxSoundtrackIndexAction)
		{
			this.GetCurrentViewObjectTransformAction = getCurrentViewObjectTransformAction;
			this.SelectPreviousSoundtrackViewAction = selectPreviousSoundtrackViewAction;
			this.SelectNextSoundtrackViewAction = selectNextSoundtrackViewAction;
			this.UpSoundVolumeAction = upSoundVolumeAction;
			this.DownSoundVolumeAction = downSoundVolumeAction;
			this.PlaySoundtrackAction = playSoundtrackAction;
			this.CuePlayingSoundtrackAction = cuePlayingSoundtrackAction;
			this.PlayNextSoundtrackAction = playNextSoundtrackAction;
			this.ChangeMuteAction = changeMuteAction;
			this.ScrollAction = scrollAction;
			this.SwitchSoundtrackVisibilityAction = switchSoundtrackVisibilityAction;
			this.ExportSoundtrackAction = exportSoundtrackAction;
			this.SkipPreviousSoundtrackAction = skipPreviousSoundtrackAction;
			this.SkipNextSoundtrackAction = skipNextSoundtrackAction;
			this.UpdatePlayingCursorUIAction = updatePlayingCursorUIAction;
			this.UpdateSelectedImageAction = updateSelectedImageAction;
			this.TransitionToTopSceneAction = transitionToTopSceneAction;
			this.ShowSoundPlayInfoUIAction = showSoundPlayInfoUIAction;
			this.IsSelectedMaxSoundtrackIndexAction = isSelectedMaxSoundtrackIndexAction;
			
			// MoveCursorUI runs last because it calls three of the delegates stored above, so it
			// places the cursor on the initial selection.
			this.KeyGuideViewModeType = KeyGuideViewMode.ShowSelf;
			this.MoveCursorUI();
		}


		/// <summary>
		/// Blocks a hold that pushes past either end of the list. For example, with the selected
		/// index at 0 and y = 1 (up), isMinFirstSelect is true and this returns false. With y = -1
		/// on the last index, isMaxFirstSelect is true and it also returns false. Any other
		/// combination returns true.
		/// </summary>
		protected override bool IsProcessableLongPressHold()
		{
			var verticalInputValue = this.CurrentInputDpadValue.y;
			bool isMinFirstSelect = Singleton<FS03RuntimeDataManager>.Instance.CurrentSelectedSoundtrackIndex == 0 && verticalInputValue > 0;
			bool isMaxFirstSelect = this.IsSelectedMaxSoundtrackIndexAction()  && verticalInputValue < 0;

			return !(isMinFirstSelect || isMaxFirstSelect); 
		}


		/// <summary>
		/// One d-pad value can drive both steps. A diagonal such as (-1, 1) selects the previous
		/// entry and also lowers the volume, and then the play info is refreshed.
		/// </summary>
		protected override void ApplyDpadInputValue()
		{
			this.MoveCursorInVertical();
			this.ChangeVolume();
			
			this.ShowSoundPlayInfoUIAction();
		}


		private void MoveCursorInVertical()
		{
			var verticalInputValue = this.CurrentInputDpadValue.y;
			// Negative y moves down to the next entry and positive y moves up to the previous one.
			// Zero returns early, so the cursor is only redrawn when the selection actually
			// changed.
			if (verticalInputValue < 0)
			{
				this.SelectNextSoundtrackViewAction();
			}
			else if (verticalInputValue > 0)
			{
				this.SelectPreviousSoundtrackViewAction();
			}
			else
			{
				return;
			}

			this.MoveCursorUI();
		}

		private void ChangeVolume()
		{
			// The sign alone picks the direction, and 0 leaves the volume untouched. The magnitude
			// is ignored, so each applied value changes the volume by one step.
			var horizontalInputValue = this.CurrentInputDpadValue.x;
			if (horizontalInputValue < 0)
			{
				this.DownSoundVolumeAction();
			}
			else if (horizontalInputValue > 0)
			{
				this.UpSoundVolumeAction();
			}
		}
		
		/// <summary>
		/// These forwarding handlers ignore the callback context; only ScrollList reads it.
		/// </summary>
		private void PlaySoundtrack(InputAction.CallbackContext context)
		{
			this.PlaySoundtrackAction();
		}

		private void CuePlayingSoundtrack(InputAction.CallbackContext context)
		{
			this.CuePlayingSoundtrackAction();
		}

		private void PlayNextSoundtrack(InputAction.CallbackContext context)
		{
			this.PlayNextSoundtrackAction();
		}
		
		private void ChangeMute(InputAction.CallbackContext context)
		{
			this.ChangeMuteAction();
		}

		private void ScrollList(InputAction.CallbackContext context)
		{
			// Only the vertical part of the scroll vector is used, and it is passed on as is, sign
			// included.
			float verticalInputValue = context.ReadValue<Vector2>().y;
			this.ScrollAction(verticalInputValue);
		}
		
		private void ShowUserInputGuideListView(InputAction.CallbackContext context)
		{
			// Bound to the Any action, so any input brings up the key guide and refreshes the play
			// info.
			SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();
			this.ShowSoundPlayInfoUIAction();
		}
		
		private void SwitchSoundtrackVisibility(InputAction.CallbackContext context)
		{
			this.SwitchSoundtrackVisibilityAction();
		}
		
		private void ExportSoundtrack(InputAction.CallbackContext context)
		{
			this.ExportSoundtrackAction();
		}
		
		private void SkipPreviousSoundtrack(InputAction.CallbackContext context)
		{
			this.SkipPreviousSoundtrackAction();
		}

		private void SkipNextSoundtrack(InputAction.CallbackContext context)
		{
			this.SkipNextSoundtrackAction();
		}
		
		private void ShowSoundPlayInfoUI(InputAction.CallbackContext context)
		{
			this.ShowSoundPlayInfoUIAction();
		}
		
		/// <summary>
		/// Public, so the owner can redraw the cursor after changing the selection outside this
		/// class. If there is no current view object, it returns and leaves the cursor where it
		/// was.
		/// </summary>
		public void MoveCursorUI()
		{
			var targetRectTransform = this.GetCurrentViewObjectTransformAction();
			if (targetRectTransform == null)
			{
				return;
			}

			// Move.
			Transform cachedCursorTransform = this.cursorImage.transform;
			var       cachedCursorParent    = cachedCursorTransform.parent;
			
			// The cursor is moved under the target's parent for a moment so that the anchor,
			// position, size and offset values copied below are in the same coordinate space as
			// the target's.
			cachedCursorTransform.SetParent(targetRectTransform.parent.transform);

			this.cursorImage.rectTransform.anchorMax        = targetRectTransform.anchorMax;
			this.cursorImage.rectTransform.anchorMin        = targetRectTransform.anchorMin;
			this.cursorImage.rectTransform.anchoredPosition = targetRectTransform.anchoredPosition;
			this.cursorImage.rectTransform.sizeDelta        = targetRectTransform.sizeDelta;
			this.cursorImage.rectTransform.offsetMax        = targetRectTransform.offsetMax;
			this.cursorImage.rectTransform.offsetMin        = targetRectTransform.offsetMin;
			// Unity's SetParent keeps world position by default, so restoring the original parent
			// leaves the cursor visually over the target.
			cachedCursorTransform.SetParent(cachedCursorParent);
			
			// The cursor is re-activated after every successful move, even if
			// ChangeActiveCursorUI(false) hid it earlier. After that, the two delegates refresh
			// the playing marker and the selected-entry image.
			this.ChangeActiveCursorUI(true);

			this.UpdatePlayingCursorUIAction();
			this.UpdateSelectedImageAction();
		}

		/// <summary>
		/// Only toggles visibility; it does not change the cursor's position.
		/// </summary>
		public void ChangeActiveCursorUI(bool isActive)
		{
			this.cursorImage.gameObject.SetActive(isActive);
		}
		
		/// <summary>
		/// Bound to Cancel and forwarded without any check.
		/// </summary>
		private void TransitionToTopScene(InputAction.CallbackContext context)
		{
			this.TransitionToTopSceneAction();
		}
	}
}
