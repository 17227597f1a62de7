/*
 * Sets up the credit scene after it loads. It refreshes the scene canvas, resets the shared
 * selected-page index, has the asset path manager prepare the credit sprites, and then initialises
 * pagination with a completion callback that loads the top scene. Before the scene unloads, it
 * switches off the pagination's art-image input viewer.
 */
namespace Seldalia.FS03Common.Credit
{
    using global::System.Threading.Tasks;
    using Seldalia.AppCommon.AssetLoader;
    using Seldalia.AppCommon.Extension;
    using Seldalia.AppCommon.Pagination;
    using Seldalia.AppCommon.RuntimeData;
    using Seldalia.AppCommon.SceneLoad;
    using Seldalia.AppCommon.System;
    using Seldalia.FS03Common.System;
    using UnityEngine;

    public class CreditSceneController : ABaseScene
    {
        [SerializeField]
        private PaginationController paginationController;

        public override string GetInputKeySceneName()
        {
            return string.Empty;
        }

        public override void PreImmediatelyUnloadScene()
        {
            this.paginationController.InactiveArtImageInputViewer();
        }

        public override async Task PostImmediatelyLoadScene()
        {
            await Init();
        }

        private async Task Init()
        {
            this.UpdateSceneCanvas();

            // Reset before pagination is initialised, so the credits start on page 0.
            Singleton<RuntimeDataManager>.Instance.CurrntSelectedPage = 0;

            // クレジット画像の取得
            Singleton<AssetPathManager>.Instance.SetCreditSprite();

            // クレジットシーンの準備
            await this.paginationController.Init(() =>
            {
                // Called by the pagination when it finishes. It goes back to the top scene.
                SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene((int)FS03CommonConstant.SceneId.TopScene);
            }, false);
        }
    }
}
