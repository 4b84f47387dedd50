/*
 * Supplies the fixed product catalog behind the product selection list and the per-product timers.
 * Each public method rebuilds the same in-memory list through GetProductList, so no state is
 * shared between calls and every call creates all 64 entries again. GetProductStringList produces
 * the sorted labels behind a placeholder. The two lookup methods turn a chosen label back into its
 * holding time in milliseconds or its unit word. Lookups compare names exactly, so callers must
 * pass a string taken from that list; anything else falls into the catch blocks and yields 0 or an
 * empty string rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using ProductQualityControlLog.Resources.Models;

namespace ProductQualityControlLog
{
	/// <summary>
	/// Static-only helper: no member reads or writes instance state, so creating an instance gives
	/// nothing extra.
	/// </summary>
	public class ProductTimerHelper
	{
		/// <summary>
		/// Returns the product's holding window in milliseconds, e.g. "Biscuits" gives 180 * 60 *
		/// 1000 = 10,800,000 (three hours). A result of 0 has two meanings: it is the stored value
		/// for the fryer-filter entries, and it is also the fallback when the lookup fails.
		/// </summary>
		public static int GetProductExpirationTime(string product)
		{
			try
			{
                List<ProductModel> itemList = GetProductList();
                // Single throws InvalidOperationException when no entry or more than one entry
                // matches. The == comparison is ordinal and case-sensitive, so "biscuits", null or
                // the "[Select Product...]" placeholder all throw here and end in the catch block.
                ProductModel item = itemList.Single(s => s.Product == product);
                // MaxHoldingTime is already stored in milliseconds, so no conversion happens here.
                return item.MaxHoldingTime;
			}
			catch (Exception ex)
			{
				// Logs only the message text and swallows the failure, so the caller receives an
				// ordinary 0 and has no separate error signal to check.
				Android.Util.Log.Error("GetFoodStartTime", ex.Message);
				return 0;
			}
		}

        /// <summary>
        /// Returns the counting unit for a quantity: "Pieces" or "Bags" for food entries and an
        /// empty string for the fryer-filter entries. The lookup rules match
        /// GetProductExpirationTime, so an unknown, null or placeholder name reaches the catch
        /// block and returns an empty string.
        /// </summary>
        public static string GetProductUnits(string product)
        {
            try
            {
                List<ProductModel> itemList = GetProductList();
                // Exact, case-sensitive match as in GetProductExpirationTime; a miss or a
                // duplicate name throws into the catch block.
                ProductModel item = itemList.Single(s => s.Product == product);
                return item.Units;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("GetFoodStartTime", ex.Message);
                // The fryer entries also store an empty string, so callers cannot tell a failed
                // lookup from a product that has no unit.
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the labels for the product selection list. Index 0 is always the placeholder and
        /// indexes 1 onward are product names, so the array is one longer than the catalog: 65
        /// items for the 64 entries. Position minus one points into the name-sorted order, not into
        /// GetProductList's insertion order.
        /// </summary>
        public static string[] GetProductStringList()
        {
            // Sorting uses the default string comparer, which is culture-sensitive. For example,
            // "Bacon" lands before "Bacon Biscuit", and "Filter Fryer A" sits among the other F
            // names instead of at the end where it is added.
            List<string> items = GetProductList().OrderBy(x => x.Product).Select(x => x.Product).ToList();
            // Inserted after sorting, so the prompt stays at index 0 whatever the product names
            // are.
            items.Insert(0, "[Select Product...]");
            return items.ToArray();
        }

        /// <summary>
        /// Creates a fresh list on each call, so a caller may change the returned list without
        /// affecting later calls. Product names must stay unique: both lookups use Single, and a
        /// duplicate name would make that name return 0 or an empty string. Every holding time is
        /// written as minutes * 60 * 1000, giving milliseconds.
        /// </summary>
        static List<ProductModel> GetProductList()
        {
            // The order of the Add calls matters only within this list; GetProductStringList
            // re-sorts by name, so a new entry can be appended anywhere.
            List<ProductModel> itemList = new List<ProductModel>();

            ProductModel productObject = new ProductModel();
            productObject.Product = "Bone In Chicken";
            // 240 minutes: 240 * 60 * 1000 = 14,400,000 ms, four hours. The product is a constant
            // expression, so a value too large for int (above 35,791 minutes) fails to compile
            // instead of wrapping.
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Catfish Fillets";
            // 180 minutes gives 10,800,000 ms, three hours.
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Biscuits";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Champstix";
            // 120 minutes gives 7,200,000 ms, two hours, the window most entries below use.
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Chicken Breast Filets";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Chicken Dippers";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Pulled Chicken Sandwich";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Fried Chicken Sandwich";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Crab Rangoon";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Egg Rolls";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Chicken Tenders";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Fried Pickles";
            // Shortest holding window in the catalog: 60 * 60 * 1000 = 3,600,000 ms, one hour.
            productObject.MaxHoldingTime = 60 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Chicken Gizzards";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Hushpuppies";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Jumbo Shrimp";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Chicken Livers";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Party Wings";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Pork Tenderloin";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Potato Wedges";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            // First entry counted in "Bags" instead of "Pieces"; GetProductUnits returns this word
            // exactly as stored.
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Spicy Fish Dippers";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "White Fish Fillets";
            productObject.MaxHoldingTime = 180 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            // Every entry from here through Red Beans & Rice uses "Bags" with the four-hour
            // window.
            productObject = new ProductModel();
            productObject.Product = "Chicken Gravy";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Cinnamon Apples";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Green Beans";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Macaroni & Cheese";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Mashed Potatoes";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sweet Corn";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "White Pepper Gravy";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Collard Greens";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Red Beans & Rice";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Pulled Chicken";
            // Unlike the bagged side items above, this entry has the two-hour window, because unit
            // and holding time are set independently for each entry.
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sausage Gravy";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            // "Ham" is a separate exact key from "Ham Biscuit" and "Ham Croissant"; lookups never
            // match on a prefix.
            productObject.Product = "Ham";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Bacon";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sausage Patties";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Eggs";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            // Lookups must use this spelling character for character, because the "Crossiant"
            // entries and the "Croissant" entries further down are distinct keys.
            productObject.Product = "Crossiants";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Burritos";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Ham Egg Cheese Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sausage Egg Cheese Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Bacon Egg Cheese Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Three Meat Cheese Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Ham Egg Cheese Biscuit Crossiant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sausage Egg Cheese Crossiant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Bacon Egg Cheese Crossiant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Three Meat Cheese Crossiant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Ham Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sausage Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Bacon Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Three Meat Biscuit";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Ham Croissant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Sausage Croissant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Bacon Croissant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Three Meat Croissant";
            productObject.MaxHoldingTime = 120 * 60 * 1000;
            productObject.Units = "Pieces";
            itemList.Add(productObject);

            // Every entry from here through Three Cheese Queso is bagged with the four-hour
            // window.
            productObject = new ProductModel();
            productObject.Product = "Cilantro Lime White Rice";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Black Beans";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Pinto Beans";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Shredded Beef Barbacoa";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Shredded Pork Carnitas";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Shredded Citrus Chicken";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Green Chile Sauce";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Three Cheese Queso";
            productObject.MaxHoldingTime = 240 * 60 * 1000;
            productObject.Units = "Bags";
            itemList.Add(productObject);

            // The two fryer-filter entries carry no holding time and no unit.
            // GetProductExpirationTime returns 0 for them and GetProductUnits returns an empty
            // string, the same values those methods return on a failed lookup.
            productObject = new ProductModel();
            productObject.Product = "Filter Fryer A";
            productObject.MaxHoldingTime = 0;
            productObject.Units = string.Empty;
            itemList.Add(productObject);

            productObject = new ProductModel();
            productObject.Product = "Filter Fryer B";
            productObject.MaxHoldingTime = 0;
            productObject.Units = string.Empty;
            itemList.Add(productObject);

			// Holds 64 entries with distinct names, so Single finds exactly one match for any
			// listed name.
			return itemList;
        }
	}
}
