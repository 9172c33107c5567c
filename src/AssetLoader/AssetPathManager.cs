/*
 * Holds the asset descriptions passed to Init and turns them into Resources paths. The UI atlas,
 * input-key atlas and dialog data have fixed paths, while the page paths depend on the pagination
 * set currently selected. SetArtSprite and SetCreditSprite switch which PaginationDataModel
 * GetSpriteAtlasPath and GetPageLayoutDataPath read, and Init selects art. Init must run before
 * any getter, because each getter reads the stored models directly.
 */
using UnityEngine;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.AssetLoader
{
    /// <summary>
    /// Assetのパスを管理
    /// </summary>
    public class AssetPathManager : Singleton<AssetPathManager>
    {
        #region データ
        /// <summary>
        /// mipMapsを使用しているか
        /// </summary>
        private string UsingMipMapsPath { get; set; }

        /// <summary>
        /// プロジェクト全体で共有するSpriteAtlas
        /// </summary>
        private AssetDataModel UISpriteAtlasData { get; set; }

        /// <summary>
        /// 入力キーで共有するSpriteAtlas
        /// </summary>
        private AssetDataModel InputKeySpriteAtlasData { get; set; }

        /// <summary>
        /// アート用で入力するデータ
        /// </summary>
        private PaginationDataModel PaginationArtData { get; set; }

        /// <summary>
        /// クレジット用で入力するデータ
        /// </summary>
        private PaginationDataModel PaginationCreditData { get; set; }

        /// <summary>
        /// 今使われているページネーションのデータ
        /// </summary>
        private PaginationDataModel CurrentPaginationDataModel { get; set; }

        /// <summary>
        /// 会話UIで入力するデータ
        /// </summary>
        private AssetDataModel DialogInfoData { get; set; }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化＆各データの設定を行う
        /// </summary>
        /// <param name="usingMipMapsPath">使用しているMipMapsのパスのダミー</param>
        /// <param name="uiSpriteAtlasData">UIのデータ</param>
        /// <param name="inputKeySpriteAtlasData">入力キーのデータ</param>
        /// <param name="paginationArtData">アートページのデータ</param>
        /// <param name="paginationCreditData">クレジットのページデータ</param>
        /// <param name="dialogInfoData">会話のデータ</param>
        public void Init(string usingMipMapsPath, AssetDataModel uiSpriteAtlasData, AssetDataModel inputKeySpriteAtlasData, PaginationDataModel paginationArtData, PaginationDataModel paginationCreditData, AssetDataModel dialogInfoData)
        {
            UsingMipMapsPath = usingMipMapsPath;
            UISpriteAtlasData = uiSpriteAtlasData;
            InputKeySpriteAtlasData = inputKeySpriteAtlasData;
            PaginationArtData = paginationArtData;
            PaginationCreditData = paginationCreditData;
            DialogInfoData = dialogInfoData;
            // Art pagination is the selection after every Init.
            SetArtSprite();
        }
        #endregion

        #region 各種パス取得
        /// <summary>
        /// UI用のSpriteAtlasのパスを返却
        /// </summary>
        /// <returns></returns>
        public string GetUISpriteAtlasPath()
        {
            // UI and input-key atlas paths use UsingMipMapsPath as the leading folder, giving for
            // example "UsingMipMaps/SampleLocalize/<language>/<Name>"; the page and dialog paths
            // below do not use it.
            return string.Format("{0}/{1}/{2}/{3}", UsingMipMapsPath, UISpriteAtlasData.CommonPath, UISpriteAtlasData.GetAssetPath(), UISpriteAtlasData.Name);
        }

        /// <summary>
        /// 入力キー用のアトラスファイルを返却する
        /// </summary>
        /// <returns></returns>
        public string GetInputKeySpriteAtlasPath()
        {
            return string.Format("{0}/{1}/{2}/{3}", UsingMipMapsPath, InputKeySpriteAtlasData.CommonPath, InputKeySpriteAtlasData.GetAssetPath(), InputKeySpriteAtlasData.Name);
        }

        /// <summary>
        /// アセットパスの返却
        /// </summary>
        /// <returns></returns>
        public string GetSpriteAtlasPath(int pageNumber, ImageCategory category)
        {
            //SpriteAtlasの名前(拡張子を除く)を取得
            var spriteAtlasName = CurrentPaginationDataModel.SpriteAtlasData.Name;

            // The atlas Name works as a template: its suffix after the last underscore is replaced
            // by the page number.
            var lastUnderscoreIndex = spriteAtlasName.LastIndexOf("_"); // ファイル名末尾の"_"が見つかったら、末尾の名称を抽出する

            // Any category other than CloseUp selects the Normal folder.
            var imageCategoryString = category == ImageCategory.CloseUp ? ImageCategory.CloseUp.ToString() : ImageCategory.Normal.ToString();

            // A name with no underscore cannot serve as a page template, so the error is logged
            // and null is returned.
            if (lastUnderscoreIndex < 0)
            {
                Debug.LogErrorFormat("対象のファイル名が正しくつけられていません。default値を返します。：{0}", spriteAtlasName);
                return null;
            }

            // Remove keeps everything up to and including the underscore, so "Art_001" becomes
            // "Art_".
            spriteAtlasName = spriteAtlasName.Remove(lastUnderscoreIndex + 1);

            // Page numbers are zero-padded to three digits. Example: CommonPath
            // "SampleAssetLoader", IsLocalize false, no platform folder, name "Art_001", page 5
            // and Normal give "SampleAssetLoader/_Common/Normal/Art_005"; page 1234 gives
            // "Art_1234".
            return string.Format("{0}/{1}/{2}/{3}{4:D3}",
                                 CurrentPaginationDataModel.SpriteAtlasData.CommonPath,
                                 CurrentPaginationDataModel.SpriteAtlasData.GetAssetPath(),
                                 imageCategoryString,
                                 spriteAtlasName,
                                 pageNumber);
        }


        /// <summary>
        /// アートページにする
        /// </summary>
        public void SetArtSprite()
        {
            CurrentPaginationDataModel = PaginationArtData;
        }

        /// <summary>
        /// クレジットページにする
        /// </summary>
        public void SetCreditSprite()
        {
            // Only the reference is switched. Paths built afterward use the credit data until
            // SetArtSprite or Init selects art again.
            CurrentPaginationDataModel = PaginationCreditData;
        }

        /// <summary>
        /// ページデータのパス
        /// </summary>
        /// <returns></returns>
        public string GetPageLayoutDataPath()
        {
            // Reads the page layout description of the current selection, so the result follows
            // SetArtSprite or SetCreditSprite.
            return string.Format("{0}/{1}/{2}", CurrentPaginationDataModel.PageLayoutData.CommonPath, CurrentPaginationDataModel.PageLayoutData.GetAssetPath(), CurrentPaginationDataModel.PageLayoutData.Name);
        }

        /// <summary>
        /// 台詞データのパス
        /// </summary>
        /// <returns></returns>
        public string GetDialogInfoPath()
        {
            // Dialog data does not depend on the pagination selection.
            return string.Format("{0}/{1}/{2}", DialogInfoData.CommonPath, DialogInfoData.GetAssetPath(), DialogInfoData.Name);
        }
        #endregion
    }
}
