/*
 * Two event-argument classes that each carry one value from the code raising the event to its
 * handlers: the cook-log record to delete, or the product name for a new timer.
 */
using System;
using ProductQualityControlLog.Resources.Models;

namespace ProductQualityControlLog.Resources.Events
{
    public class OnDeleteArgs : EventArgs
    {
        public OnDeleteArgs(CookLogModel itemModel)
        {
            ItemModel = itemModel;
        }
        public CookLogModel ItemModel { get; set; }
    }

    public class OnAddNewTimerArgs : EventArgs
    {
        public OnAddNewTimerArgs(string product)
        {
            Product = product;
        }
        public string Product { get; set; }
    }
}
