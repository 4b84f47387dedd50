/*
 * Catalog entry: product name, holding time in milliseconds as ProductTimerHelper fills it, and
 * counting unit.
 */
namespace ProductQualityControlLog.Resources.Models
{
    public class ProductModel
    {
        public string Product { get; set; }
        public int MaxHoldingTime { get; set; }
        public string Units { get; set; }
    }
}
