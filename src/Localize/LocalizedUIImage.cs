/*
 * Replaces a UI image's sprite with the version from the current UI sprite atlas, looked up by
 * sprite name. The parameterless LocalizeImage takes the name from the sprite already in the Image
 * on first use, and skips the load when the atlas path is unchanged. The string overload sets or
 * clears the name explicitly. Only one atlas reference is held: after a new atlas loads, the
 * previous path's reference is released.
 */
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.U2D;

namespace Seldalia.AppCommon.Localize
{
    /// <summary>
    /// UIのローカライズ画像を制御するコンポーネント
    /// </summary>
    public class LocalizedUIImage : ALocalizedImage
    {
        /// <summary>
        /// When on, Start loads the localized sprite without any outside call.
        /// </summary>
        [SerializeField]
        private bool isLoadInStart = true;

        /// <summary>
        /// Name looked up in the atlas; null means the image is only cleared and nothing is loaded.
        /// </summary>
        private string TargetSpriteName { get; set; }

        /// <summary>
        /// Atlas path whose reference this component holds, compared with the next path to decide
        /// whether to release it.
        /// </summary>
        private string RemoveAssetPath { get; set; }

        void Start()
        {
            // Startで読み込む設定がチェックされている場合、画像を読み込む
            if (isLoadInStart)
            {
                LocalizeImage();
            }
        }

        /// <summary>
        /// ローカライズ画像取得に伴う画像更新の処理を命令するメソッド
        /// </summary>
        public async void LocalizeImage()
        {
            // LoadAssetPath is null until a first load; at that point the Image must already have
            // a sprite to take the name from.
            if (LoadAssetPath == null)
            {
                // 既に読み込まれた画像がない場合、現状の設定されているスプライトを対象とする 
                TargetSpriteName = targetImage.sprite.name;
            }
            else if (LoadAssetPath == GetLocalizeContentFilePath())
            {
                // 同じ画像取得はスキップする
                return;
            }

            // Reached on the first load or when the atlas path differs from the last one loaded.
            await SetLocalizeImageContent();
        }

        /// <summary>
        /// 対象スプライト名を指定して、ローカライズ画像取得に伴う画像更新の処理を命令するメソッド
        /// スプライト名がnullの場合、TargetSpriteNameもnullを送信する
        /// その場合、テキストと紐づく画像が非表示になるので、その動作を利用する
        /// </summary>
        /// <param name="spriteName">対象スプライト名</param>
        public async Task LocalizeImage(string spriteName)
        {
            // Skips only when both the name and the atlas path match; a new name in the same atlas
            // still reloads.
            if (spriteName == TargetSpriteName && GetLocalizeContentFilePath() == LoadAssetPath)
            {
                return;
            }
            
            // 生成したスプライトがある場合、アセットバンドルを破棄する
            if (targetImage.sprite != null)
            {
                // Uses the inherited no-argument release, not the private path overload below.
                RemoveLoadedAsset();
            }

            TargetSpriteName = spriteName;

            // スプライト名はnullの場合、該当する行の画像は破棄処理だけにして、読み込み処理はしない
            if (spriteName == null)
            {
                // With a null name, the old asset is released and the Image keeps no loaded
                // sprite.
                return;
            }

            await SetLocalizeImageContent();
        }

        /// <summary>
        /// ローカライズ言語の設定による、ローカライズ画像ファイルのパスを取得するメソッド
        /// </summary>
        /// <returns>ローカライズ画像ファイルのパス</returns>
        protected override string GetLocalizeContentFilePath()
        {
            return AssetPathManager.Instance.GetUISpriteAtlasPath();
        }

        /// <summary>
        /// 画像読み込み処理に使用する画像のスプライトアトラスを取得するメソッド
        /// </summary>
        /// <param name="path">画像のスプライトアトラスのアセットバンドルのパス</param>
        /// <returns>取得した画像のスプライトアトラス</returns>
        protected override async Task<Sprite> LoadLocalizeContent(string path)
        {
            var spriteAtlas = await AssetLoadManager.Instance.LoadAsset<SpriteAtlas>(path, CancelTokenSource.Token);
            // The release runs after the new atlas has loaded, so the old reference is dropped
            // only once the new one is held.
            RemoveLoadedAsset(path);
            return spriteAtlas.GetSprite(TargetSpriteName);
        }

        /// <summary>
        /// 読み込んだアセットを削除するメソッド
        /// </summary>
        private void RemoveLoadedAsset(string path)
        {
            // On the first load, or when the path is unchanged, the reference is kept and the
            // sprite is not cleared.
            if (RemoveAssetPath != null && RemoveAssetPath != path)
            {
                targetImage.sprite = null;
                AssetLoadManager.Instance.RemoveAssetReference(RemoveAssetPath);
            }

            // Records the path now held so the next load can release it.
            RemoveAssetPath = path;
        }
    }
}
