/*
 * Kinds of form elements, with INVALID at zero, the enum's default value.
 */
namespace com.norvalia.belrivia
{
	public enum TradeBuyElementType
	{
		INVALID = 0,
		CHECKBUTTON,
		INPUT,
		CASCADE,
		SELECT,
		LABEL,
		HIDDEN,
		BUTTON,
		CHECKBOX,
		RADIO,
		IMAGE,
		LINK
	}
}
