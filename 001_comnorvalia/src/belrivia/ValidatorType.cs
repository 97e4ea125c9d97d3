/*
 * Validation rule kinds, with INVALID at zero so that an unset value reads as invalid.
 */
namespace com.norvalia.belrivia
{
	public enum ValidatorType
	{
		INVALID = 0,
		REQUIREDVALID,
		COMPAREVALID,
		LENGTHVALID,
		REGEXVALID,
		NUMBERVALID,
		TIMEVALID,
		DATEVALID
	}
}
