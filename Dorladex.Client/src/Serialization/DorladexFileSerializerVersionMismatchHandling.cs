/*
 * Two named choices, Fail and Ignore, for a serializer version mismatch; Fail is the default zero
 * value.
 */
namespace Dorladex.Serialization
{
	internal enum DorladexFileSerializerVersionMismatchHandling
	{
		Fail,
		Ignore
	}
}
