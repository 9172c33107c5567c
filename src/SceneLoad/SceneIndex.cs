/*
 * Holds scene build indices as constants; index 0 has no name here.
 */
namespace Seldalia.AppCommon.SceneLoad
{
    /// <summary>
    /// シーンのビルドインデックス
    /// </summary>
    public static class SceneIndex
    {
        public const int Artwork = 1;
        public const int StreamingDisplay = 2;
    }
}
