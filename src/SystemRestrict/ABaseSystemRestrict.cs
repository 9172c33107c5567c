/*
 * Base for restricting a platform feature in three steps: Init, RestrictSystem and Terminate.
 */
namespace Seldalia.AppCommon.SystemRestrict
{
    /// <summary>
    /// プラットフォームの機能制限のベース
    /// </summary>
    public abstract class ABaseSystemRestrict
    {
        public abstract void Init();

        public abstract void RestrictSystem();

        public abstract void Terminate();

        /// <summary>
        /// 制限した直後にライブラリを終了するか
        /// </summary>
        public virtual bool IsTerminatePostRestrict()
        {
            // None of the PS4 restrict classes override this.
            return false;
        }
    }
}
