/*
 * Empty abstract base marking the types that DefaultLocalStorage and LocalStorageManager can save
 * and load.
 */
namespace Seldalia.AppCommon.LocalStorage
{
    public abstract class ALocalStorageData
    {

    }
}
