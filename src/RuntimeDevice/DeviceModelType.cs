/*
 * PC is value 0, so it is also the default for an unset field.
 */
namespace Seldalia.AppCommon.RuntimeDevice
{
    /// <summary>
    /// 実行デバイスの種類（判別できないデバイス名はPC）
    /// </summary>
    public enum DeviceModelType
    {
        PC,
        PlayStation,
        XboxHd,
        XboxNativeUhd,
        XboxUpscaleUhd,
    }
}
