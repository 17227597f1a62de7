using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// One image of a paginated gallery: its page, sequence, sprite, category, timing, cursor
    /// neighbours, and where it sits on its page. Values come from the master data asset.
    /// </summary>
    [global::System.Serializable]
    public class PaginationArtImageLayout
    {
        /// <summary>Page the image belongs to, 0-based.</summary>
        [SerializeField] private int targetPage;
        public int TargetPage
        {
            get { return targetPage; }
        }

        /// <summary>
        /// 1-based number of the image on its page; the cursor neighbours and the close-up layout
        /// refer to it.
        /// </summary>
        [SerializeField] private int sequence;
        public int Sequence
        {
            get { return sequence; }
        }

        /// <summary>Sprite name in the page's atlas.</summary>
        [SerializeField] private string spriteName;
        public string SpriteName
        {
            get { return spriteName; }
        }

        /// <summary>Category; it also picks the atlas folder (CloseUp or Normal).</summary>
        [SerializeField] private ImageCategory targetImageCategory;
        public ImageCategory TargetImageCategory
        {
            get { return targetImageCategory; }
        }

        /// <summary>Whether the cursor can select the image and open its close-up.</summary>
        [SerializeField] private bool isSelectable;
        public bool IsSelectable
        {
            get { return isSelectable; }
        }

        /// <summary>
        /// Whether the image is placed on its page. Close-up layouts leave it false: they are shown
        /// only by the close-up viewer.
        /// </summary>
        [SerializeField] private bool isGeneratedSprite;
        public bool IsGeneratedSprite
        {
            get { return isGeneratedSprite; }
        }

        /// <summary>Seconds before the image starts to fade in.</summary>
        [SerializeField] private float waitTime;
        public float WaitTime
        {
            get { return waitTime; }
        }

        /// <summary>Seconds of the fade-in.</summary>
        [SerializeField] private float fadeTime;
        public float FadeTime
        {
            get { return fadeTime; }
        }

        /// <summary>Sequence the cursor moves to on up, -1 for none.</summary>
        [SerializeField] private int inputedUpCursorSequence;
        public int InputedUpCursorSequence
        {
            get { return inputedUpCursorSequence; }
        }

        /// <summary>Sequence the cursor moves to on down, -1 for none.</summary>
        [SerializeField] private int inputedDownCursorSequence;
        public int InputedDownCursorSequence
        {
            get { return inputedDownCursorSequence; }
        }

        /// <summary>Sequence the cursor moves to on left, -1 for none.</summary>
        [SerializeField] private int inputedLeftCursorSequence;
        public int InputedLeftCursorSequence
        {
            get { return inputedLeftCursorSequence; }
        }

        /// <summary>Sequence the cursor moves to on right, -1 for none.</summary>
        [SerializeField] private int inputedRightCursorSequence;
        public int InputedRightCursorSequence
        {
            get { return inputedRightCursorSequence; }
        }

        /// <summary>Anchored position of the image on its page.</summary>
        [SerializeField] private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>Size (sizeDelta) of the image.</summary>
        [SerializeField] private Vector2 size;
        public Vector2 Size
        {
            get { return size; }
        }
    }
}
