/*
 * Localizes a UI Image by looking up a sprite name in the UI sprite atlas. The first no-argument
 * call takes the name from the sprite already on the Image, and later calls skip loading while the
 * atlas path is unchanged. LocalizeImage(string) switches to another sprite name. RemoveAssetPath
 * tracks the atlas whose reference this component holds and is swapped after each load.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.Localize
{
    public class LocalizedUIImage : ALocalizedImage
    {
        [SerializeField]
        private bool isLoadInStart = true;

        private string TargetSpriteName { get; set; }
        private string RemoveAssetPath { get; set; }

        private void Start()
        {
            if(isLoadInStart)
            {
                LocalizeImage();
            }
        }

        public async void LocalizeImage()
        {
            if (LoadAssetPath == null)
            {
                // Precondition: the Image must already have a sprite, since that sprite's name is
                // the one looked up.
                TargetSpriteName = targetImage.sprite.name;
            }
            else if(LoadAssetPath == GetLocalizeContentFilePath())
            {
                return;
            }
            await SetLocalizeImageContent();
        }

        public async Task LocalizeImage(string spriteName)
        {
            if (spriteName == TargetSpriteName && GetLocalizeContentFilePath() == LoadAssetPath)
            {
                return;
            }

            if(targetImage.sprite != null)
            {
                RemoveLoadedAsset();
            }

            TargetSpriteName = spriteName;
            // A null name leaves the image cleared and loads nothing.
            if (spriteName == null)
            {
                return;
            }

            await SetLocalizeImageContent();
        }

        protected override string GetLocalizeContentFilePath()
        {
            return Singleton<AssetPathManager>.Instance.GetUISpriteAtlasPath();
        }

        protected override async Task<Sprite> LoadLocalizeContent(string path)
        {
            var spriteAtlas = await Singleton<AssetLoadManager>.Instance.LoadAsset<SpriteAtlas>(path, CancelTokenSource.Token);
            // Releases the previously held atlas only after the new one has loaded, and only if
            // its path differs, so reloading the same atlas keeps its reference. For example,
            // while holding atlas A, a load of atlas B releases A and records B.
            RemoveLoadedAsset(path);
            // A failed or cancelled load gives null, which tells the base class to fall back.
            return spriteAtlas != null ? spriteAtlas.GetSprite(TargetSpriteName) : null;
        }

        private void RemoveLoadedAsset(string path)
        {
            if (RemoveAssetPath != null && RemoveAssetPath != path)
            {
                targetImage.sprite = null;
                Singleton<AssetLoadManager>.Instance.RemoveAssetReference(RemoveAssetPath);
            }
            RemoveAssetPath = path;
        }
    }
}
