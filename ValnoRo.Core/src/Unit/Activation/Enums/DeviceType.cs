/*
 * Enumerates two device kinds: Desktop as 0 and Mobile as 1.
 */
namespace ValnoRo.Core.Unit.Activation.Enums
{
    public enum DeviceType
    {
        Desktop = 0,
        Mobile = 1
    }
}
