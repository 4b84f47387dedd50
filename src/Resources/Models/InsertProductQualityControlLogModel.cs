/*
 * Plain property bag holding the fields for inserting one quality-control log record. It carries
 * the product, quantity, time, temperature, activation date and creator, keyed by account number
 * and local log id.
 */
using System;

namespace ProductQualityControlLog.Resources.Models
{
    public class InsertProductQualityControlLogModel
    {

        public InsertProductQualityControlLogModel()
        {
        }

        //Required Columns for insert
        public string AccountNumber { get; set; }
        public int LocalLogId { get; set; }
        public string FinishedProduct { get; set; }
        public int Quantity { get; set; }
        public DateTime Time { get; set; }
        public int Temp { get; set; }
        public DateTime ActivationDate { get; set; }
        public string CreatedBy { get; set; }
    }

}
