using System.Linq;
using UnityEngine;

namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// The asset holds every image layout of a paginated gallery, close-up layouts included.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/PaginationArtImageMasterData")]
    public class PaginationArtImageMasterData : ScriptableObject
    {
        [SerializeField] private PaginationArtImageLayout[] targetArtImageLayoutArray;

        public PaginationArtImageLayout[] TargetArtImageLayoutArray
        {
            get { return targetArtImageLayoutArray; }
        }

        /// <summary>
        /// Pages are 0-based, so the count is the highest page + 1. Max throws on an empty array.
        /// </summary>
        public int MaxPageCount
        {
            get { return targetArtImageLayoutArray.Max(layout => layout.TargetPage) + 1; }
        }
    }
}
