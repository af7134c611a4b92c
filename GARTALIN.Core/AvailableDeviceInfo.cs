/*
 * Holds one detected unit's manufacturer, product and serial; ToString shows product and serial
 * joined by an arrow.
 */
namespace GARTALIN.Core
{
    public class AvailableDeviceInfo
    {
        public string Manufacturer { get; set; } = "";
        public string Product { get; set; } = "";
        public string Serial { get; set; } = "";

        public override string ToString()
        {
            return Product + " ⇾ " + Serial;
        }
    }
}
