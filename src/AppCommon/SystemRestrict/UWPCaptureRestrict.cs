/*
 * Restriction object the manager builds on WSA player builds; it keeps the base
 * IsTerminatePostRestrict of false.
 */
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
