/*
 * Ways of travelling, with explicit values from zero to three.
 */
namespace Zenterex.Mobile.WhereAmI
{
    public enum ModeOfTravel
    {
        Rail = 0,
        Bus = 1,
        Car = 2,
        Bike = 3
    }
}
