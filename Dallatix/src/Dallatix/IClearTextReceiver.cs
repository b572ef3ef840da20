/*
 * Single-call contract for receivers that clear their text on request.
 */
namespace Dallatix
{
    public interface IClearTextReceiver
    {
        void ClearText();
    }
}
