/*
 * Describes the sample's assets as AssetDataModel and PaginationDataModel instances and passes
 * them to AssetPathManager.Init. The atlases and ScriptableObjects assigned in the inspector are
 * used only for their object names. The constants supply each asset's CommonPath folder, while the
 * localization and platform flags decide the middle folders. Every serialized reference must be
 * assigned, because Init reads .name from each one.
 */
using UnityEngine;
using UnityEngine.U2D;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.AssetLoader;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// アセットのパス設定を行うコントローラー
    /// </summary>
    public class SampleAssetPathController : SingletonMonoBehaviour<SampleAssetPathController>
    {
        #region UIのSpriteAtlas
        /// <summary>
        /// Leading folder that AssetPathManager puts in front of the UI and input-key atlas paths.
        /// </summary>
        private const string UsingMipMapsPath = "UsingMipMaps";

        /// <summary>
        /// UI用の共通パス
        /// </summary>
        private const string CommonUIPath = "SampleLocalize";

        /// <summary>
        /// UIのスプライトアトラス
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetUISpriteAtlas;
        #endregion

        #region 入力キーのSpriteAtlas
        /// <summary>
        /// 入力キー用の共通パス
        /// </summary>
        private const string CommonInputKeyPath = "KeyGuide";

        /// <summary>
        /// 入力キーのスプライトアトラス
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetInputKeySpriteAtlas;
        #endregion

        #region アートのSpriteAtlas
        /// <summary>
        /// アート用の共通パス
        /// </summary>
        private const string CommonArtSpritePath = "SampleAssetLoader";

        /// <summary>
        /// アートのスプライトアトラス
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetArtSpriteAtlas;
        #endregion

        #region アートアセットの読み込み
        /// <summary>
        /// アート用の共通パス
        /// </summary>
        private const string CommonArtPageLayoutDataPath = "SampleConvertExcelIntoMasterData";

        /// <summary>
        /// アートページデータのスクリプタブルオブジェクト(ScriptableObject)
        /// </summary>
        [SerializeField]
        private ScriptableObject targetArtScriptableObject;
        #endregion

        #region クレジットのSpriteAtlas
        /// <summary>
        /// クレジット用の共通パス
        /// </summary>
        private const string CommonCreditSpritePath = "SampleAssetLoader";

        /// <summary>
        /// クレジットのスプライトアトラス
        /// </summary>
        [SerializeField]
        private SpriteAtlas targetCreditSpriteAtlas;
        #endregion

        #region クレジットアセットの読み込み
        /// <summary>
        /// クレジット用の共通パス
        /// </summary>
        private const string CommonCreditPageLayoutDataPath = "SampleConvertExcelIntoMasterData";

        /// <summary>
        /// クレジットページデータのスクリプタブルオブジェク(ScriptableObject)
        /// </summary>
        [SerializeField]
        private ScriptableObject targetCreditScriptableObject;
        #endregion

        #region 会話アセットの読み込み
        /// <summary>
        /// 会話用の共通パス
        /// </summary>
        private const string CommonDialogInfoPath = "SampleConvertExcelIntoMasterData";

        /// <summary>
        /// ページデータのスクリプタブルオブジェクト(ScriptableObject)
        /// </summary>
        [SerializeField]
        private ScriptableObject targetDialogInfoScriptableObject;
        #endregion

        #region 関数
        /// <summary>
        /// 各アセットの初期化
        /// </summary>
        protected override void Init()
        {
            // The defaults apply here (localized and platform-independent), so the path becomes
            // "UsingMipMaps/SampleLocalize/<selected language>/<atlas name>".
            var uiAssetData = new AssetDataModel()
            {
                CommonPath = CommonUIPath,
                Name = targetUISpriteAtlas.name,
            };

            // Built the same way as the UI atlas, but under the KeyGuide folder.
            var inputKeyAssetData = new AssetDataModel()
            {
                CommonPath = CommonInputKeyPath,
                Name = targetInputKeySpriteAtlas.name,
            };

            // Art atlases and layout data are not localized, so both resolve through the _Common
            // folder. The atlas name also serves as the page template, so it needs an underscore
            // before its page suffix.
            var paginationArtData = new PaginationDataModel()
            {
                SpriteAtlasData = new AssetDataModel()
                {
                    CommonPath = CommonArtSpritePath,
                    Name = targetArtSpriteAtlas.name,
                    IsLocalize = false,
                },
                PageLayoutData = new AssetDataModel()
                {
                    CommonPath = CommonArtPageLayoutDataPath,
                    Name = targetArtScriptableObject.name,
                    IsLocalize = false,
                }
            };

            // Credit data uses the same folders as art and differs only by object names, so
            // SetCreditSprite changes which files are found but not where they are found.
            var paginationCreditData = new PaginationDataModel()
            {
                SpriteAtlasData = new AssetDataModel()
                {
                    CommonPath = CommonCreditSpritePath,
                    Name = targetCreditSpriteAtlas.name,
                    IsLocalize = false,
                },
                PageLayoutData = new AssetDataModel()
                {
                    CommonPath = CommonCreditPageLayoutDataPath,
                    Name = targetCreditScriptableObject.name,
                    IsLocalize = false,
                }
            };

            // Dialog data stays localized, giving "SampleConvertExcelIntoMasterData/<selected
            // language>/<name>".
            var dialogInfoData = new AssetDataModel()
            {
                CommonPath = CommonDialogInfoPath,
                Name = targetDialogInfoScriptableObject.name,
            };

            // Init also selects the art pagination, so page lookups default to art.
            Singleton<AssetPathManager>.Instance.Init(
                UsingMipMapsPath,
                uiAssetData,
                inputKeyAssetData,
                paginationArtData,
                paginationCreditData,
                dialogInfoData);
        }
        #endregion
    }
}
