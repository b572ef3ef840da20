/*
 * Parameterless date-of-birth update notice; the new value is not passed.
 */
namespace Dallatix
{
    public interface IDateOfBirthUpdatedReceiver
    {
        void DateOfBirthUpdated();
    }
}
