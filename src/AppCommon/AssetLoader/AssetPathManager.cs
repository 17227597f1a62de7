/*
 * Stores asset data records in a singleton and builds slash-joined load paths from them, each from
 * CommonPath, the record's GetAssetPath() result and Name. Init must run before the UI atlas,
 * input-key atlas and dialog getters, SetTitleData before the title getter, and SetArtWorkData or
 * SetCreditSprite before the pagination getters, because each getter reads its record without a
 * null check. The sprite-atlas and page-layout getters share one current pagination record, which
 * SetArtSprite and SetCreditSprite switch between the art and credit sets.
 */
using System.Collections.Generic;
using UnityEngine;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Localize;

namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>AssetBundleのパス取得</summary>
    public class AssetPathManager : Seldalia.AppCommon.System.Singleton<AssetPathManager>
    {
        /// <summary>UISpriteAtlasPath</summary>
        private AssetDataModel UISpriteAtlasData { get; set; }
        /// <summary>
        /// Root folder added in front of the UI and input-key atlas paths only; the title, dialog,
        /// layout and art paths are built without it.
        /// </summary>
        private string UsingMipMapsPath { get; set; }
        /// <summary>タイトル画像SpriteAtlas</summary>
        private AssetDataModel TitleSpriteAtlasData { get; set; }
        /// <summary>InputKeyのSpriteAtlas</summary>
        private AssetDataModel InputKeySpriteAtlasData { get; set; }
        /// <summary>ArtワークのPaginationData</summary>
        private PaginationDataModel PaginationArtData { get; set; }
        /// <summary>Creditワークのアセットパス</summary>
        private PaginationDataModel PaginationCreditData { get; set; }
        /// <summary>現在使用中のArtワークもしくはクレジットデータ</summary>
        private PaginationDataModel CurrntPaginationDataModel { get; set; }
        /// <summary>ダイアログ情報</summary>
        private AssetDataModel DialogInfoData { get; set; }

        /// <summary>初期化</summary>
        public void Init(
            string usingMipMapsPath,
            AssetDataModel uiSpriteAtlasData,
            AssetDataModel inputKeySpriteAtlasData,
            PaginationDataModel paginationCreditData,
            AssetDataModel dialogInfoData)
        {
            // Title and art records are not set here; they arrive later through SetTitleData and
            // SetArtWorkData.
            UsingMipMapsPath = usingMipMapsPath;
            UISpriteAtlasData = uiSpriteAtlasData;
            InputKeySpriteAtlasData = inputKeySpriteAtlasData;
            PaginationCreditData = paginationCreditData;
            DialogInfoData = dialogInfoData;
        }
        /// <summary>タイトル用のアセットパスを作成する</summary>
        public void SetTitleData(AssetDataModel titleAtlasData)
        {
            TitleSpriteAtlasData = titleAtlasData;
        }
        /// <summary>ArtWork用のアセットパス情報をセットしてArtのSprite情報の指定も行う</summary>
        public void SetArtWorkData(PaginationDataModel paginationArtData)
        {
            PaginationArtData = paginationArtData;

            // Selecting art here means the pagination getters read the new art data after each
            // call, until SetCreditSprite is called.
            SetArtSprite();
        }

        public string GetTitleSpriteAtlasPath()
        {
            AssetDataModel dataModel = TitleSpriteAtlasData;
            return $"{dataModel.CommonPath}/{dataModel.GetAssetPath()}/{dataModel.Name}";
        }

        public string GetUISpriteAtlasPath()
        {
            AssetDataModel dataModel = UISpriteAtlasData;
            return $"{UsingMipMapsPath}/{dataModel.CommonPath}/{dataModel.GetAssetPath()}/{dataModel.Name}";
        }

        public string GetInputKeySpriteAtlasPath()
        {
            AssetDataModel dataModel = InputKeySpriteAtlasData;
            return $"{UsingMipMapsPath}/{dataModel.CommonPath}/{dataModel.GetAssetPath()}/{dataModel.Name}";
        }

        /// <summary>Artのスプライトパスを取得する</summary>
        public string GetSpriteAtlasPath(int pageNumber, ImageCategory category, bool useCommonData)
        {
            string spriteAtlasName = CurrntPaginationDataModel.SpriteAtlasData.Name;
            // The last underscore marks the page-number suffix: for "Art_012" the index is 3, and
            // Remove(4) below leaves "Art_", to which the page number is then appended.
            int index = spriteAtlasName.LastIndexOf("_");
            //normalとcloseupどちらか
            string imageCategoryName = category == ImageCategory.CloseUp ? ImageCategory.CloseUp.ToString() : ImageCategory.Normal.ToString();
            // With no underscore there is no suffix to strip, so null is returned and callers must
            // handle it.
            if (index < 0)
            {
                Debug.LogErrorFormat("対象のファイル名が正しくつけられていません。default値を返します。：{0}", spriteAtlasName);
                return null;
            }
            //ファイル名の後ろの番号を削除
            spriteAtlasName = spriteAtlasName.Remove(index + 1);
            // useCommonData keeps the CommonPath root but replaces the record's own folder with
            // the fixed "_Common" folder.
            string path = useCommonData ? "_Common" : CurrntPaginationDataModel.SpriteAtlasData.GetAssetPath();
            // Any category other than CloseUp goes to the Normal folder; page 5 with "Art_" gives
            // "Art_005", since D3 pads to at least three digits.
            return string.Format(
                "{0}/{1}/{2}/{3}{4:D3}",
                    CurrntPaginationDataModel.SpriteAtlasData.CommonPath,
                    path,
                    imageCategoryName,
                    spriteAtlasName,
                    pageNumber);
        }

        /// <summary>ArtWork用のデータに置き換える</summary>
        public void SetArtSprite()
        {
            CurrntPaginationDataModel = PaginationArtData;
        }
        /// <summary>Credit用に置き換える</summary>
        public void SetCreditSprite()
        {
            CurrntPaginationDataModel = PaginationCreditData;
        }

        /// <summary>ページ送りのレイアウトファイルの場所を返す</summary>
        public string GetPageLayoutDataPath()
        {
            // Reads the current pagination record, so the layout follows whichever of art or
            // credits was selected last.
            AssetDataModel dataModel = CurrntPaginationDataModel.PageLayoutData;
            return $"{dataModel.CommonPath}/{dataModel.GetAssetPath()}/{dataModel.Name}";
        }

        /// <summary>ダイアログ情報のパスを返す</summary>
        public string GetDialogInfoPath()
        {
            AssetDataModel dataModel = DialogInfoData;
            return $"{dataModel.CommonPath}/{dataModel.GetAssetPath()}/{dataModel.Name}";
        }
    }
}
