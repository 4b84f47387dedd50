/*
 * Checks the database's day listing and the product catalogue's lookups without starting the
 * device.
 */
using System;
using System.Linq;
using ProductQualityControlLog.Resources.Models;
using Xunit;

namespace ProductQualityControlLog.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ADaysListHoldsThatDaysRecordsNewestFirstWithoutDeletedOnes()
        {
            var dao = Phone.FreshDatabase();
            DateTime today = DateTime.Today;
            dao.InsertRecord(new CookLogModel { Product = "Biscuits", TimeChecked = today.AddHours(8) });
            dao.InsertRecord(new CookLogModel { Product = "Champstix", TimeChecked = today.AddHours(9) });
            // One minute before midnight belongs to the previous day.
            dao.InsertRecord(new CookLogModel { Product = "Catfish Fillets", TimeChecked = today.AddMinutes(-1) });
            var deleted = new CookLogModel { Product = "Fried Pickles", TimeChecked = today.AddHours(10) };
            dao.InsertRecord(deleted);
            // A deleted record must drop out of the day's list.
            dao.DeleteRecord(deleted);

            // Any time within a day selects the whole day, and its records come newest first.
            Assert.Equal(new[] { "Champstix", "Biscuits" }, dao.GetDisplayRecords(today.AddHours(23)).Select(r => r.Product));
            Assert.Equal(new[] { "Catfish Fillets" }, dao.GetDisplayRecords(today.AddDays(-1)).Select(r => r.Product));
        }

        [Fact]
        public void TheCatalogueLooksUpExactNamesAndAnswersZeroAndEmptyOtherwise()
        {
            // 180 minutes times 60 times 1000 gives 10,800,000 milliseconds.
            Assert.Equal(180 * 60 * 1000, ProductTimerHelper.GetProductExpirationTime("Biscuits"));
            Assert.Equal("Bags", ProductTimerHelper.GetProductUnits("Green Chile Sauce"));
            // Lookups match case exactly, so lowercase "biscuits" finds nothing.
            Assert.Equal(0, ProductTimerHelper.GetProductExpirationTime("biscuits"));
            Assert.Equal(string.Empty, ProductTimerHelper.GetProductUnits("[Select Product...]"));
        }

        [Fact]
        public void TheSpinnerListIsThePromptThenEveryProductByNameEachWithItsHoldTime()
        {
            string[] list = ProductTimerHelper.GetProductStringList();
            var products = list.Skip(1).ToArray();

            Assert.Equal("[Select Product...]", list[0]);
            Assert.Equal(products.OrderBy(p => p), products);
            // 64 products plus the prompt make 65 entries.
            Assert.Equal(64, products.Length);
            Assert.All(products.Where(p => !p.Contains("Filter")), p => Assert.True(ProductTimerHelper.GetProductExpirationTime(p) > 0, p));
            // The two filters are the only products with no units.
            Assert.Equal(new[] { "Filter Fryer A", "Filter Fryer B" }, products.Where(p => ProductTimerHelper.GetProductUnits(p) == string.Empty));
        }
    }
}
