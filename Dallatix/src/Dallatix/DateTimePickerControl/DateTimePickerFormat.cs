/*
 * Declares two picker formats: Long, with value 0, and Short, with value 1.
 */
namespace Dallatix.DateTimePickerControl {

    public enum DateTimePickerFormat
    { Long, Short }

}
