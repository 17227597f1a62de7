/*
 * Sets up the soundtrack screen and tears it down again. Init first awaits the sound master data
 * and the UI sprite atlas. It then passes both to the list, play and export viewers and wires the
 * viewers together with delegates, so the input viewer can act on the list and play viewers and
 * the play viewer can call back into this controller. The selected track is stored in
 * CurrentSelectedSoundtrackIndex on FS03RuntimeDataManager; this controller writes it and
 * PlaySelectingSoundtrack reads it. PreTerminate only turns the limit image's raycasts back on,
 * while Terminate removes the gamepad handler, hides the input guide and releases the atlas.
 */
using System;
using System.Threading.Tasks;

using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserInput;
using Seldalia.FS03Common.RuntimeData;
using Seldalia.FS03Common.System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// RequireComponent keeps a SoundInfoMasterDataLoader on this GameObject; the serialized field
    /// below must still reference it.
    /// </summary>
    [RequireComponent(typeof(SoundInfoMasterDataLoader))]
    public class SoundtrackController : MonoBehaviour
    {
        [SerializeField] private SoundInfoMasterDataLoader targetSoundMasterDataLoader = default;
        [SerializeField] private SoundtrackListViewer targetSoundtrackListViewer = default;
        [SerializeField] private SoundtrackPlayViewer targetSoundtrackPlayViewer = default;
        [SerializeField] private SoundtrackListInputViewer targetSoundtrackListInputViewer = default;
        [SerializeField] private SoundtrackExportViewer targetSoundtrackExportViewer = default;
        [SerializeField] private Image mouseInputLimitImage = default;
        /// <summary>
        /// Used as both the fade-in and the fade-out time of the user input guide view.
        /// </summary>
        [SerializeField] private float userInputGuideListViewFadeTime = default;
        [SerializeField] private float mouseUIFadeTime = default;
        
        /// <summary>
        /// Loaded in Init and released in Terminate; its SpriteAtlasData is passed to the list and
        /// play viewers.
        /// </summary>
        private SoundtrackUISpriteAtlasLoader SoundtrackUISpriteAssetLoader { get; set; } = new SoundtrackUISpriteAtlasLoader();
        public async Task Init()
        {
            // Init clears raycastTarget so this image stops catching UI raycasts; PreTerminate
            // sets it back to true.
            mouseInputLimitImage.raycastTarget = false;

            //初期化
            await targetSoundMasterDataLoader.LoadMasterData();
            await SoundtrackUISpriteAssetLoader.LoadSpriteAtlas();
            // Both loads are awaited before any viewer Init, because MasterData and
            // SpriteAtlasData are read as arguments at the moment each Init is called.
            targetSoundtrackListViewer.Init(
                targetSoundMasterDataLoader.MasterData,
                PlaySelectingSoundtrack,
                SelectSoundtrackView,
                targetSoundtrackListInputViewer.ChangeActiveCursorUI,
                SoundtrackUISpriteAssetLoader.SpriteAtlasData
            );
            // FinishedLastSound and ScrollSoundtrackPlaySound are handed over here so the play
            // viewer can call back to reset the selection or scroll the list to a track.
            targetSoundtrackPlayViewer.Init(
                targetSoundMasterDataLoader.MasterData,
                FinishedLastSound,
                targetSoundtrackListViewer.UpdateSoundPlayViewObject,
                ScrollSoundtrackPlaySound,
                targetSoundtrackListViewer.IsShowingSoundtrackList,
                SoundtrackUISpriteAssetLoader.SpriteAtlasData
            );
            targetSoundtrackExportViewer.Init(targetSoundMasterDataLoader.MasterData);
            // Every viewer method the input viewer needs is passed in as a delegate, bound to the
            // viewers set up above.
            targetSoundtrackListInputViewer.Init(
                targetSoundtrackListViewer.GetCurrentViewObjectRectTransform,
                targetSoundtrackListViewer.SelectPreviousSoundtrackView,
                targetSoundtrackListViewer.SelectNextSoundtrackView,
                targetSoundtrackPlayViewer.UpVolume,
                targetSoundtrackPlayViewer.DownVolume,
                PlaySelectingSoundtrack,
                targetSoundtrackPlayViewer.CuePlayingSoundtrack,
                targetSoundtrackPlayViewer.PlayNextSoundtrack,
                targetSoundtrackPlayViewer.ChangeMute,
                targetSoundtrackListViewer.UpdateScrollValue,
                targetSoundtrackListViewer.SwitchSoundtrackVisibility,
                targetSoundtrackExportViewer.ConfirmExportAction,
                targetSoundtrackListViewer.SkipPreviousSoundtrack,
                targetSoundtrackListViewer.SkipNextSoundtrack,
                targetSoundtrackListViewer.UpdatePlayingCursorUI,
                targetSoundtrackListViewer.UpdateSelectedImage,
                BackToTopSceneAction,
                targetSoundtrackPlayViewer.ShowSoundPlayInfoUI,
                targetSoundtrackListViewer.IsSelectedMaxSoundtrackIndex
            );

            //操作ガイド表示
            targetSoundtrackListInputViewer.Active();
            SingletonMonoBehaviour<UserInputManager>.Instance.SetFadeInTime(userInputGuideListViewFadeTime);
            SingletonMonoBehaviour<UserInputManager>.Instance.SetFadeOutTime(userInputGuideListViewFadeTime);
            SingletonMonoBehaviour<UserInputManager>.Instance.ShowUserInputGuideView();
            // Terminate removes the same method group; delegates made from the same method and
            // target compare equal, so that removal matches this registration.
            SingletonMonoBehaviour<UserInputManager>.Instance.AddSwitchedGamepadEvent(targetSoundtrackPlayViewer.ShowSoundPlayInfoUI);

            // Mouse UI is configured only on PC: pagination is hidden, and the back-to-top button
            // calls BackToTopSceneAction.
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                SingletonMonoBehaviour<MouseUIManager>.Instance.SetActivePaginationMouseUI(false);
                SingletonMonoBehaviour<MouseUIManager>.Instance.SetFadeTime(mouseUIFadeTime);
                SingletonMonoBehaviour<MouseUIManager>.Instance.SetBackToTopSceneAction(BackToTopSceneAction);
                SingletonMonoBehaviour<MouseUIManager>.Instance.SetActiveBackToTopSceneButton(true);
                SingletonMonoBehaviour<MouseUIManager>.Instance.ShowMouseUI();
            }

            // Set again outside the PC check, so the mouse UI fade time is applied on every
            // device.
            SingletonMonoBehaviour<MouseUIManager>.Instance.SetFadeTime(mouseUIFadeTime);
        }

        public void PreTerminate()
        {
            // Makes the limit image catch UI raycasts again, which reverses the first step of
            // Init.
            mouseInputLimitImage.raycastTarget = true;
        }

        public void Terminate()
        {
            SingletonMonoBehaviour<UserInputManager>.Instance.RemoveSwitchedGamepadEvent(targetSoundtrackPlayViewer.ShowSoundPlayInfoUI);
            
            //操作ガイド非表示
            targetSoundtrackListInputViewer.Inactive();

            // Releases the atlas loaded in Init, whose SpriteAtlasData the viewers were given.
            SoundtrackUISpriteAssetLoader.RemoveSpriteAtlas();
            targetSoundtrackListViewer.Terminate();
        }

        //楽曲再生
        private void PlaySelectingSoundtrack()
        {
            // Plays the index that SelectSoundtrackView last stored in the runtime data manager.
            targetSoundtrackPlayViewer.OperateSoundSourcePlay(
                Singleton<FS03RuntimeDataManager>.Instance.CurrentSelectedSoundtrackIndex);
        }

        //視聴している楽曲の変更
        private void SelectSoundtrackView(int soundIndex)
        {
            // A negative index leaves both the stored selection and the cursor unchanged.
            if(soundIndex < 0) return;
            
            Singleton<FS03RuntimeDataManager>.Instance.CurrentSelectedSoundtrackIndex
                = soundIndex;
            targetSoundtrackListInputViewer.MoveCursorUI();
        }

        //再生中の楽曲に合わせて、楽曲リストをスクロールさせる
        private void ScrollSoundtrackPlaySound(int soundIndex)
        {
            int topIndex = targetSoundtrackListViewer.GetShowingTopSoundtrackIndex();
            int visibleCount = targetSoundtrackListViewer.MaxVisibleViewCount;
            // Example with top 5 and 6 visible rows. An index of 5 or less scrolls to index - 1,
            // keeping one row above it, except that index 0 scrolls to 0. An index of 10 or more
            // (5 + 6 - 1) scrolls to index - 6 + 2, so 10 gives 6. Indexes 6 to 9 cause no scroll.
            if (topIndex >= soundIndex)
            {
                if (soundIndex == 0) targetSoundtrackListViewer.ScrollTargetSoundtrackIndex(soundIndex);
                else targetSoundtrackListViewer.ScrollTargetSoundtrackIndex(soundIndex - 1);
            }
            else if (topIndex + visibleCount - 1 <= soundIndex)
            {
                targetSoundtrackListViewer.ScrollTargetSoundtrackIndex(soundIndex - visibleCount + 2);
            }
            // The selection follows the playing track even when no scroll was needed.
            SelectSoundtrackView(soundIndex);
            targetSoundtrackListViewer.UpdateSelectedImage();
        }

        // 最後の楽曲を再生した際の処理
        private void FinishedLastSound()
        {
            // After the last track, the selection and the scroll go back to index 0, and -1 is
            // passed as the play view index.
            SelectSoundtrackView(0);
            targetSoundtrackListViewer.ScrollTargetSoundtrackIndex(0);
            targetSoundtrackListViewer.UpdateSoundPlayViewObject(-1);
            targetSoundtrackListViewer.UpdateSelectedImage();
        }

        /// <summary>
        /// The mouse UI is hidden before the confirm dialog and shown again when it is cancelled.
        /// </summary>
        private void BackToTopSceneAction()
        {
            if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
            {
                SingletonMonoBehaviour<MouseUIManager>.Instance.HideMouseUI();    
            }
            
            // The first dialog action loads TopScene; the second only shows the mouse UI again on
            // PC, undoing the hide above.
            var model = new CommonDialogModel(new UnityAction[]
            {
                () =>
                {
                    //ゲーム本編復帰
                    SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene((int)FS03CommonConstant.SceneId.TopScene);
                },
                () =>
                {
                    if (Singleton<RuntimeDeviceManager>.Instance.IsRuntimeOnPC())
                    {
                        SingletonMonoBehaviour<MouseUIManager>.Instance.ShowMouseUI();
                    }
                }
            });
            SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.BackToTopInSoundtrack, model);

        }
    }
}
