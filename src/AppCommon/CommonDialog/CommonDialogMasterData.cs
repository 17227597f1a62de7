using UnityEngine;

namespace Seldalia.AppCommon.CommonDialog
{
    /// <summary>
    /// The asset holds one entry per CommonDialogType, one asset per language.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/CommonDialogMasterData")]
    public class CommonDialogMasterData : ScriptableObject
    {
        [SerializeField] private CommonDialogMaster[] dialogInfoArray;

        public CommonDialogMaster[] DialogInfoArray
        {
            get { return dialogInfoArray; }
        }
    }
}
