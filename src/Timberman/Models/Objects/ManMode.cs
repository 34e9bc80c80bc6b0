/*
 * Declares the four named states available to the man, with no behaviour attached.
 */
namespace Timberman.Models.Objects
{
    public enum ManMode
    { 
        Active,
        Inactive,
        Working,
        Rip
    }
}
