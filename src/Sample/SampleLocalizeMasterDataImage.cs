/*
 * Replaces an image's sprite with its page-specific version in two steps. First it finds which
 * page the current sprite sits on by reading the page layout ScriptableObject. Then it builds that
 * page's atlas path and loads the sprite of the same name from it.
 */
using UnityEngine;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.Pagination;
using System.Threading.Tasks;
using System.Linq;

namespace Seldalia.AppCommon.Sample
{
    public class SampleLocalizeMasterDataImage : ALocalizedImage
    {
        /// <summary>
        /// 目標とするページ数
        /// </summary>
        private int? TargetPageNumber { get; set; }

        private void Start()
        {
            StartLocalize();
        }

        /// <summary>
        /// ローカライズ開始
        /// </summary>
        /// <returns></returns>
        private async void StartLocalize()
        {
            //ページ数を取得
            TargetPageNumber = await GetTargetPageNumber();

            //ページ数が取れていたらセットする
            if (TargetPageNumber != null)
            {
                await SetLocalizeImageContent();
            }
        }

        /// <summary>
        /// 自身が持つスプライトから、対象となるページ数を取得する
        /// </summary>
        /// <returns>条件に合致するページ数</returns>
        private async Task<int?> GetTargetPageNumber()
        {
            var filePath = Singleton<AssetPathManager>.Instance.GetPageLayoutDataPath();

            var sampleScriptableObject = await Singleton<AssetLoadManager>.Instance.LoadAsset<SampleScriptableObject>(filePath);

            // Entries are matched by the name of the sprite currently shown. No match gives a null
            // page number, and StartLocalize then stops without setting content.
            var targetArtData = sampleScriptableObject.Datas.FirstOrDefault(data => data.SpriteName == targetImage.sprite.name);

            return targetArtData?.PageNumber;
        }

        /// <summary>
        /// 取得するアセットのパスを取得する
        /// </summary>
        /// <returns></returns>
        protected override string GetLocalizeContentFilePath()
        {
            // An empty string signals that the page lookup has not produced a number.
            if (TargetPageNumber == null)
            {
                Debug.LogError("ページ番号が設定されていないため、パスを取得できません。");
                return "";
            }
      
            // Always asks for the Normal category folder of the pagination currently selected in
            // AssetPathManager.
            return Singleton<AssetPathManager>.Instance.GetSpriteAtlasPath(TargetPageNumber.Value, ImageCategory.Normal);
        }

        /// <summary>
        /// スプライトアトラスからスプライトを取得する
        /// </summary>
        /// <param name="path">アセットのパス</param>
        /// <returns></returns>
        protected override async Task<Sprite> LoadLocalizeContent(string path)
        {
            var spriteAtlas  = await Singleton<AssetLoadManager>.Instance.LoadAsset<UnityEngine.U2D.SpriteAtlas>(path);

            // The atlas at the page path must contain a sprite with the same name as the original
            // sprite.
            return spriteAtlas.GetSprite(targetImage.sprite.name);
        }


        private void Update()
        {
            // Pressing Delete destroys this GameObject.
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
