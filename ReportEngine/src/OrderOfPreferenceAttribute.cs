/*
 * Marks a method, at most once, with an integer preference rank read back through OrderNumber.
 */
using System;

namespace ReportEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    class OrderOfPreferenceAttribute : Attribute
    {
        public int OrderNumber { get; }

        public OrderOfPreferenceAttribute(int orderNumber)
        {
            OrderNumber = orderNumber;
        }
    }
}
