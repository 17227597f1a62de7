/*
 * Holds one sound's record: its number, its source name and three sprite names. The values are set
 * once through the constructor and read through properties with private setters. The Serializable
 * attribute and the SerializeField backing fields let Unity store and edit the values in the
 * inspector, so instances kept in an asset get their data without the constructor ever running.
 */
using UnityEngine;

namespace Seldalia.FS03Common.Soundtrack
{
    [global::System.Serializable]
    public class SoundInfoMaster
    {
        /// <summary>
        /// サウンドの番号
        /// </summary>
        [SerializeField] private int soundNumber;
        public int SoundNumber 
        {
            get { return soundNumber; }
            private set { soundNumber = value; }
        }
        
        /// <summary>
        /// サウンドソースの名称
        /// </summary>
        [SerializeField] private string soundSourceName;
        public string SoundSourceName 
        {
            get { return soundSourceName; }
            private set { soundSourceName = value; }
        }
        
        /// <summary>
        /// サウンドタイトルスプライトの名前
        /// </summary>
        [SerializeField] private string soundTitleSpriteNeme;
        /// <summary>
        /// Reads the field spelled soundTitleSpriteNeme. Unity stores the value under that backing
        /// field's name, so renaming the field loses the values already saved in assets.
        /// </summary>
        public string SoundTitleSpriteName 
        {
            get { return soundTitleSpriteNeme; }
            private set { soundTitleSpriteNeme = value; }
        }
        
        /// <summary>
        /// サウンドタイトルスプライトの名前
        /// </summary>
        [SerializeField] private string selectingSoundTitleSpriteName;
        public string SelectingSoundTitleSpriteName 
        {
            get { return selectingSoundTitleSpriteName; }
            private set { selectingSoundTitleSpriteName = value; }
        }
        
        /// <summary>
        /// サウンドタイトルスプライトの名前
        /// </summary>
        [SerializeField] private string notSelectedSoundTitleSpriteName;
        public string NotSelectedSoundTitleSpriteName 
        {
            get { return notSelectedSoundTitleSpriteName; }
            private set { notSelectedSoundTitleSpriteName = value; }
        }

        /// <summary>
        /// Assigns each argument through the private setters. No argument is checked, so null or
        /// empty names are stored exactly as given.
        /// </summary>
        public SoundInfoMaster(int soundNumber, string soundSourceName, string soundTitleSpriteName,
            string selectingSoundTitleSpriteName, string notSelectedSoundTitleSpriteName)
        {
            SoundNumber = soundNumber;
            SoundSourceName = soundSourceName;
            SoundTitleSpriteName = soundTitleSpriteName;
            SelectingSoundTitleSpriteName = selectingSoundTitleSpriteName;
            NotSelectedSoundTitleSpriteName = notSelectedSoundTitleSpriteName;
        }
    }
}
