/*
 * Tags each paging image with its role; Normal is the default value 0.
 */
namespace Seldalia.AppCommon.Pagination
{
    /// <summary>
    /// ページングの画像の種類
    /// </summary>
    public enum ImageCategory
    {
        Normal,
        CloseUp,
        Background,
        Cursor,
    }
}
