/*
 * Declares the abstract Execute(object) that Command and Command<T> override with their throttled
 * callback.
 */
namespace Dorladex
{
    public abstract class CommandBase
    {
        public abstract void Execute(object parameter);
    }
}
