/*
 * Row model for a cook-log entry stored through sqlite-net. PrimaryKey with AutoIncrement makes Id
 * the table key, which the database assigns on insert, so a new object can leave it at 0. ToString
 * prints every property for log output.
 */
using System;
using SQLite;

namespace ProductQualityControlLog.Resources.Models
{
    public class CookLogModel
    {
        public CookLogModel()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Product { get; set; }

        public int Quantity { get; set; }

        public DateTime TimeChecked { get; set; }

        public int Temperature { get; set; }

        public string Status { get; set; }

        public DateTime RemovalTime { get; set; }

        public bool IsTimerActive { get; set; }

        public override string ToString()
        {
            return string.Format("[CookLogModel: Id={0}, Product={1}, Quantity={2}, TimeChecked={3}, Temperature={4}, Status={5}, RemovalTime={6}, IsTimerActive={7}]", Id, Product, Quantity, TimeChecked, Temperature, Status, RemovalTime, IsTimerActive);
        }
    }
}
