/*
 * Declares a callback type that takes a Part and returns a string.
 */
namespace Printery.Model
{
    public delegate string PartOpenSizeValidate(Part part);
}
