/*
 * Exposes one settable flag for objects that report whether they are valid.
 */
namespace VELROREL
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
