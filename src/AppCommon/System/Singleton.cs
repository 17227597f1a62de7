/*
 * Holds one T built by the static initializer; the constructor runs the overridable Init.
 */
namespace Seldalia.AppCommon.System
{
    public class Singleton<T> where T : new()
    {
        public static T Instance { get; private set; } = new T();

        protected Singleton() { Init(); }

        protected virtual void Init()
        {
        }
    }
}
