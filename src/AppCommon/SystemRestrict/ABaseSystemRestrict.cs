/*
 * Platform restriction contract; the manager runs Init, RestrictSystem, and an immediate Terminate
 * when IsTerminatePostRestrict returns true.
 */
namespace Seldalia.AppCommon.SystemRestrict
{
    public abstract class ABaseSystemRestrict
    {
        public abstract void Init();

        public abstract void RestrictSystem();

        public virtual bool IsTerminatePostRestrict() { return false; }

        public abstract void Terminate();
    }
}
