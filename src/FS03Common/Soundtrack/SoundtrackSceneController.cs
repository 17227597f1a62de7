/*
 * Ties the soundtrack scene's load and unload events to its SoundtrackController. After an
 * immediate load it refreshes the scene canvas and then awaits the controller's Init. A normal
 * unload calls PreTerminate, and an immediate unload calls Terminate.
 */
using UnityEngine;
using Seldalia.AppCommon.SceneLoad;
using System.Threading.Tasks;

namespace Seldalia.FS03Common.Soundtrack
{
    public class SoundtrackSceneController : ABaseScene
    {
        /// <summary>
        /// サウンドトラック操作機能を持ったクラス
        /// </summary>
        [SerializeField] SoundtrackController soundtrackController;

        public override string GetInputKeySceneName()
        {
            return "Soundtrack";
        }
        
        public override void PreUnloadScene()
        {
            //サウンドの離脱アニメーションを待機後サウンドの処理を行う
            soundtrackController.PreTerminate();
        }
        
        public override void PreImmediatelyUnloadScene()
        {
            soundtrackController.Terminate();
        }
        
        public override async Task PostImmediatelyLoadScene()
        {
            await Init();
        }

        private async Task Init()
        {
            UpdateSceneCanvas();
            
            await soundtrackController.Init();
        }
    }
}
