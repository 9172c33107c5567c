using Seldalia.AppCommon.AssetLoader;
using UnityEngine;

namespace Seldalia.AppCommon.Sample
{
    /// <summary>
    /// サンプル用のスクリプタブルオブジェクト
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/SampleScriptableObject")]
    public class SampleScriptableObject : ScriptableObject
    {
        /// <summary>
        /// データ群
        /// </summary>
        [SerializeField]
        private SampleArtData[] datas;

        /// <summary>
        /// データ群
        /// </summary>
        public SampleArtData[] Datas { get => datas; private set => datas = value; }
    }
}
