/*
 * Wraps one serialized SoundInfoMaster and forwards each read-only property to it, so callers get
 * the record's values without reaching the record itself.
 */
using UnityEngine;

namespace Seldalia.FS03Common.Soundtrack
{
    /// <summary>
    /// サウンド情報マスター参照用ラッパー
    /// </summary>
    [global::System.Serializable]
    public class SoundInfoMasterWrapper
    {
        /// <summary>
        /// Filled either by Unity deserialization or by the constructor. Every getter reads through
        /// it without a null check.
        /// </summary>
        [SerializeField] private SoundInfoMaster targetSoundInfo;

        /// <summary>
        /// サウンドの番号
        /// </summary>
        public int SoundNumber
        {
            get{ return targetSoundInfo.SoundNumber; }
        }

        /// <summary>
        /// サウンドソースの名称
        /// </summary>
        public string SoundSourceName
        {
            get { return targetSoundInfo.SoundSourceName; }
        }

        public string SoundTitleSpriteName
        {
            get { return targetSoundInfo.SoundTitleSpriteName; }
        }
        
        public string SelectingSoundTitleSpriteName
        {
            get { return targetSoundInfo.SelectingSoundTitleSpriteName; }
        }
        
        public string NotSelectedSoundTitleSpriteName
        {
            get { return targetSoundInfo.NotSelectedSoundTitleSpriteName; }
        }

        /// <summary>
        /// Builds a fresh record from the arguments, so an entry can be created in code instead of
        /// in the inspector.
        /// </summary>
        public SoundInfoMasterWrapper(int soundNumber, string soundSourceName, string soundTitleSpriteName,
            string selectingSoundTitleSpriteName, string notSelectedSoundTitleSpriteName)
        {
            targetSoundInfo = new SoundInfoMaster(soundNumber, soundSourceName, soundTitleSpriteName,
                selectingSoundTitleSpriteName, notSelectedSoundTitleSpriteName);
        }
    }
}
