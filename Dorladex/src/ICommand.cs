/*
 * Single-method command that runs with an untyped parameter.
 */
namespace Dorladex {
    public interface ICommand {
        void Execute(object parameter);
    }
}
