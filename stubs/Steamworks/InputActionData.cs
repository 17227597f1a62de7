// Stand-in for the Steamworks.NET API (the Steam Input action data types).
namespace Steamworks
{
    public struct InputAnalogActionData_t
    {
        public float x;
        public float y;
        public byte bActive;
    }

    public struct InputDigitalActionData_t
    {
        public byte bState;
        public byte bActive;
    }
}
