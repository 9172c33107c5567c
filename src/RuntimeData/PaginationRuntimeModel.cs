/*
 * Plain holder for two page indexes, shared through RuntimeDataManager's single instance.
 */
namespace Seldalia.AppCommon.RuntimeData
{
    public class PaginationRuntimeModel
    {
        public int CurrentSelectedPage { get; set; }

        public int SelectedPageInArtWorkScene { get; set; }
    }
}
