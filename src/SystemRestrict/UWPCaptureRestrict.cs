/*
 * All three overrides are empty, so on UWP the manager's Init, restrict and terminate calls do
 * nothing.
 */
using UnityEngine;

namespace Seldalia.AppCommon.SystemRestrict
{
    public class UWPCaptureRestrict : ABaseSystemRestrict
    {
        public override void Init()
        {
        }

        public override void RestrictSystem()
        {
        }

        public override void Terminate()
        {
        }
    }
}
