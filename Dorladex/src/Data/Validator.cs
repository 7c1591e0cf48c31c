/*
 * Delegate returning V, with a message passed back through an out parameter.
 */
namespace Dorladex.Data {
    public delegate V Validator<T, U, V>(T propertyName, out U message);
}
