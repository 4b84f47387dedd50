/*
 * Plain property bag describing a log deletion by account number and local log id, with the
 * deactivation time and who made the change.
 */
using System;
namespace ProductQualityControlLog.Resources.Models
{
    public class DeleteProductQualityControlLogModel
    {
        public DeleteProductQualityControlLogModel()
        {
        }

        public string AccountNumber { get; set; }
        public int LocalLogId { get; set; }

        public DateTime DeactivationDate { get; set; }
        public string ModifiedBy { get; set; }

    }
}
