// Stand-in for the Steamworks.NET API (the Steam Input handle types).
namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET, these handle structs define no == or != operators and no explicit
    /// ulong conversions.
    /// </summary>
    public struct InputHandle_t
    {
        public ulong m_InputHandle;

        public InputHandle_t(ulong value)
        {
            m_InputHandle = value;
        }
    }

    public struct InputActionSetHandle_t
    {
        public ulong m_InputActionSetHandle;

        public InputActionSetHandle_t(ulong value)
        {
            m_InputActionSetHandle = value;
        }
    }

    public struct InputAnalogActionHandle_t
    {
        public ulong m_InputAnalogActionHandle;

        public InputAnalogActionHandle_t(ulong value)
        {
            m_InputAnalogActionHandle = value;
        }
    }

    public struct InputDigitalActionHandle_t
    {
        public ulong m_InputDigitalActionHandle;

        public InputDigitalActionHandle_t(ulong value)
        {
            m_InputDigitalActionHandle = value;
        }
    }
}
