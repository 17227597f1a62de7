using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

using Seldalia.AppCommon.System;
using Seldalia.FS03Common.RuntimeData;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// Plays one track at a time through an AudioSource and drives the play info panel, the
    /// playing mark of the list and the track's background. At the end of a track the next one
    /// plays; after the last one playback stops.
    /// Serialized fields: targetSoundtrackPlayInfoViewer (the play info panel: play state, time,
    /// seek, volume, mute and title), targetAudioSource (the AudioSource the tracks play through;
    /// its volume is the starting volume), backgroundImage (the Image that shows the background of
    /// the playing track).
    /// </summary>
    public class SoundtrackPlayViewer : MonoBehaviour
    {
        [SerializeField] private SoundtrackPlayInfoViewer targetSoundtrackPlayInfoViewer;

        [SerializeField] private AudioSource targetAudioSource;

        [SerializeField] private Image backgroundImage;

        /// <summary>
        /// 音量の1段階の変化量
        /// </summary>
        private const float VolumeStep = 0.1f;

        /// <summary>
        /// 背景のスプライト名（後ろにSoundNumberが付く。例：SoundtrackBackground3）
        /// </summary>
        private const string BackgroundSpriteName = "SoundtrackBackground";

        //音楽データ管理マスタ
        private SoundInfoMasterData TargetMasterData { get; set; }

        private Action FinishedLastSoundAction { get; set; }
        private Action<int> UpdateSoundPlayViewObjectAction { get; set; }
        private Action<int> ScrollSoundtrackPlaySoundAction { get; set; }
        private SpriteAtlas SoundtrackUISpriteAtlas { get; set; }

        private SoundSourceLoader TargetSoundSourceLoader { get; } = new SoundSourceLoader();
        private SoundtrackBackgroundSpriteAtlasLoader BackgroundSpriteAtlasLoader { get; } = new SoundtrackBackgroundSpriteAtlasLoader();

        /// <summary>
        /// 再生要求ごとに作り直し、新しい要求または破棄の際にキャンセルする
        /// </summary>
        private CancellationTokenSource PlayCancelTokenSource { get; set; }

        //再生中の曲のINDEX（-1:なし）
        private int PlayingIndex { get; set; } = -1;

        //一時停止中かどうか
        private bool IsPaused { get; set; }

        //音源読み込み中かどうか
        private bool IsLoadingSound { get; set; }

        /// <summary>
        /// isShowingSoundtrackList is not needed here: the list follows the playing track whether
        /// it is shown or not.
        /// </summary>
        public void Init(SoundInfoMasterData masterData, Action finishedLastSound, Action<int> updateSoundPlayViewObject, Action<int> scrollSoundtrackPlaySound, Func<bool> isShowingSoundtrackList, SpriteAtlas soundtrackUISpriteAtlas)
        {
            TargetMasterData = masterData;
            FinishedLastSoundAction = finishedLastSound;
            UpdateSoundPlayViewObjectAction = updateSoundPlayViewObject;
            ScrollSoundtrackPlaySoundAction = scrollSoundtrackPlaySound;
            SoundtrackUISpriteAtlas = soundtrackUISpriteAtlas;

            // The background slots are indexed by SoundNumber.
            BackgroundSpriteAtlasLoader.Init(BackgroundSpriteName, masterData.TargetSoundInfoArray.Max(x => x.SoundNumber) + 1);

            targetSoundtrackPlayInfoViewer.SetChangeSoundPlayAction(ChangeSoundPlay);
            targetSoundtrackPlayInfoViewer.SetPlayingTimeChangedValue(SeekPlayingTime);
            targetSoundtrackPlayInfoViewer.SetSoundVolumeChangedValue(ChangeVolume);
            targetSoundtrackPlayInfoViewer.SetMuteAction(ChangeMute);
            targetSoundtrackPlayInfoViewer.UpdateSoundPlayStateImage(false);
            targetSoundtrackPlayInfoViewer.UpdatePlayedSoundtrack();
            UpdateVolumeView();
        }

        private void Update()
        {
            if (PlayingIndex < 0 || IsLoadingSound)
            {
                return;
            }

            // The AudioSource stops by itself at the end of the clip.
            if (!IsPaused && !targetAudioSource.isPlaying)
            {
                PlayNextSoundtrack();
                return;
            }

            targetSoundtrackPlayInfoViewer.UpdateSoundPlayingTime(targetAudioSource.time);
        }

        private void OnDestroy()
        {
            // Nothing is loaded before Init.
            if (TargetMasterData == null)
            {
                return;
            }

            PlayCancelTokenSource?.Cancel();
            TargetSoundSourceLoader.RemoveAllAssetReferense();
            BackgroundSpriteAtlasLoader.RemoveLoadedAssets();
        }

        /// <summary>
        /// 指定の楽曲を再生する。再生中の楽曲の場合は一時停止／再開する
        /// </summary>
        public void OperateSoundSourcePlay(int index)
        {
            if (index != PlayingIndex)
            {
                PlaySoundtrack(index);
                return;
            }

            if (IsLoadingSound)
            {
                return;
            }

            if (IsPaused)
            {
                targetAudioSource.UnPause();
            }
            else
            {
                targetAudioSource.Pause();
            }

            IsPaused = !IsPaused;
            targetSoundtrackPlayInfoViewer.UpdateSoundPlayStateImage(!IsPaused);
        }

        /// <summary>
        /// 次の楽曲を再生する。最後の楽曲の次は再生を止める
        /// </summary>
        public void PlayNextSoundtrack()
        {
            if (PlayingIndex < 0)
            {
                return;
            }

            int nextIndex = PlayingIndex + 1;
            if (nextIndex >= TargetMasterData.TargetSoundInfoArray.Length)
            {
                StopSoundtrack();
                FinishedLastSoundAction();
                return;
            }

            ScrollSoundtrackPlaySoundAction(nextIndex);
            PlaySoundtrack(nextIndex);
        }

        /// <summary>
        /// 再生中の楽曲を頭出しする
        /// </summary>
        public void CuePlayingSoundtrack()
        {
            if (PlayingIndex < 0 || IsLoadingSound)
            {
                return;
            }

            targetAudioSource.time = 0;
        }

        public void UpVolume()
        {
            // Snapped to whole steps, so repeated steps reach 0 and 1 exactly.
            ChangeVolume((Mathf.RoundToInt(targetAudioSource.volume / VolumeStep) + 1) * VolumeStep);
        }

        public void DownVolume()
        {
            ChangeVolume((Mathf.RoundToInt(targetAudioSource.volume / VolumeStep) - 1) * VolumeStep);
        }

        /// <summary>
        /// ミュートを切り替える（ミュート中は音量表示が0）
        /// </summary>
        public void ChangeMute()
        {
            targetAudioSource.mute = !targetAudioSource.mute;
            UpdateVolumeView();
        }

        public void ShowSoundPlayInfoUI()
        {
            targetSoundtrackPlayInfoViewer.Show();
        }

        private async void PlaySoundtrack(int index)
        {
            // A newer request or OnDestroy cancels this one.
            PlayCancelTokenSource?.Cancel();
            PlayCancelTokenSource = new CancellationTokenSource();
            var token = PlayCancelTokenSource.Token;

            PlayingIndex = index;
            IsPaused = false;
            IsLoadingSound = true;
            targetAudioSource.Stop();
            UpdateSoundPlayViewObjectAction(index);

            var soundInfo = TargetMasterData.TargetSoundInfoArray[index];
            await TargetSoundSourceLoader.LoadSoundSource(soundInfo.SoundSourceName, token);
            if (token.IsCancellationRequested)
            {
                // Gives back the reference the cancelled load took.
                TargetSoundSourceLoader.RemoveUnnecessaryAssetReferense();
                return;
            }

            IsLoadingSound = false;
            targetAudioSource.clip = TargetSoundSourceLoader.SoundSourceAudioClip;
            targetAudioSource.time = 0;
            targetAudioSource.Play();
            // The previous clip is no longer in the AudioSource, so its reference can go.
            TargetSoundSourceLoader.RemoveUnnecessaryAssetReferense();

            targetSoundtrackPlayInfoViewer.SetPlayTime(targetAudioSource.clip.length);
            targetSoundtrackPlayInfoViewer.SetSoundTitleSprite(SoundtrackUISpriteAtlas.GetSprite(soundInfo.SoundTitleSpriteName));
            targetSoundtrackPlayInfoViewer.UpdateSoundPlayStateImage(true);
            targetSoundtrackPlayInfoViewer.UpdateSoundPlayingTime(0);

            if (!Singleton<FS03RuntimeDataManager>.Instance.HasPlayedSoundtrack)
            {
                Singleton<FS03RuntimeDataManager>.Instance.HasPlayedSoundtrack = true;
                targetSoundtrackPlayInfoViewer.UpdatePlayedSoundtrack();
            }

            //背景
            await BackgroundSpriteAtlasLoader.LoadingBackground(soundInfo.SoundNumber);
            if (token.IsCancellationRequested)
            {
                return;
            }

            backgroundImage.sprite = BackgroundSpriteAtlasLoader.BackgroundSprites[soundInfo.SoundNumber];
        }

        private void StopSoundtrack()
        {
            PlayingIndex = -1;
            IsPaused = false;
            targetAudioSource.Stop();
            targetSoundtrackPlayInfoViewer.UpdateSoundPlayStateImage(false);
            targetSoundtrackPlayInfoViewer.UpdateSoundPlayingTime(0);
        }

        /// <summary>
        /// 再生ボタン：再生中の楽曲があれば一時停止／再開、なければ選択中の楽曲を再生する
        /// </summary>
        private void ChangeSoundPlay()
        {
            OperateSoundSourcePlay(PlayingIndex >= 0 ? PlayingIndex : Singleton<FS03RuntimeDataManager>.Instance.CurrentSelectedSoundtrackIndex);
        }

        /// <summary>
        /// シークバーの値（0～1）から再生位置を変更する
        /// </summary>
        private void SeekPlayingTime(float value)
        {
            if (PlayingIndex < 0 || IsLoadingSound)
            {
                return;
            }

            targetAudioSource.time = value * targetSoundtrackPlayInfoViewer.PlayTime;
        }

        /// <summary>
        /// 音量を変更する（0～1、ミュートは解除）
        /// </summary>
        private void ChangeVolume(float volume)
        {
            targetAudioSource.volume = Mathf.Clamp(volume, 0f, 1f);
            targetAudioSource.mute = false;
            UpdateVolumeView();
        }

        private void UpdateVolumeView()
        {
            targetSoundtrackPlayInfoViewer.UpdateSoundVolume(targetAudioSource.mute ? 0f : targetAudioSource.volume);
        }
    }
}
