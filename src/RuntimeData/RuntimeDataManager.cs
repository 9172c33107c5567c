/*
 * Exposes page-selection state as two properties that read and write one PaginationRuntimeModel,
 * held by the eagerly created Singleton instance.
 */
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.RuntimeData
{
    public class RuntimeDataManager : Singleton<RuntimeDataManager>
    {
        /// <summary>
        /// This is a static object rather than a scene object, so the model keeps its values across
        /// scene loads.
        /// </summary>
        private PaginationRuntimeModel TargetRuntimeModel { get; set; } = new PaginationRuntimeModel();
        public int CurrentSelectedPage
        {
            get => TargetRuntimeModel.CurrentSelectedPage;
            set => TargetRuntimeModel.CurrentSelectedPage = value;
        }

        public int SelectedPageInArtWorkScene
        {
            get => TargetRuntimeModel.SelectedPageInArtWorkScene;
            set => TargetRuntimeModel.SelectedPageInArtWorkScene = value;
        }
    }
}
