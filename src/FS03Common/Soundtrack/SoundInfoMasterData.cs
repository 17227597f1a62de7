/*
 * A Unity asset, created from the ScriptableObject menu, that holds the array of wrapped sound
 * records edited in the inspector and hands that same array out through a read-only property.
 */
using UnityEngine;

namespace Seldalia.FS03Common.Soundtrack
{
    [CreateAssetMenu(menuName = "ScriptableObject/SoundInfoMasterData")]
    public class SoundInfoMasterData : ScriptableObject
    {
        [SerializeField] private SoundInfoMasterWrapper[] targetSoundInfoArray;

        public SoundInfoMasterWrapper[] TargetSoundInfoArray
        {
            get { return targetSoundInfoArray; }
            private set { targetSoundInfoArray = value; }
        }
    }
}
