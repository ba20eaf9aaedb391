/*
 * Empty class holding no state, with only a parameterless constructor.
 */
namespace DorvoMex.Utility
{
    public class ObScrollingDetect
    {
        public ObScrollingDetect() { }
    }
}
